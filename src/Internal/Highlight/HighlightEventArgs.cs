/*
 * Carries a highlight mode, a resolver and a lock flag from whatever raises a highlight event to
 * its handlers. All three are plain settable properties with no validation, so handlers may read
 * and overwrite any of them.
 */
using System;
using SysaVo.WinForms;

namespace DravoTec.WinForms.Internal.Highlight
{
    public class HighlightEventArgs : EventArgs
    {
        public HighlightEventArgs() { }

        public HighlightEventArgs(HighlightModes mode) : this()
        {
            Mode = mode;
        }

        HighlightModes m_mode;

        public HighlightModes Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }

        /// <summary>
        /// Exposed as Resolver. No constructor sets it, so it stays null until a caller assigns it.
        /// </summary>
        IHighlightResolver m_nextResolver;

        public IHighlightResolver Resolver
        {
            get
            {
                return m_nextResolver;
            }
            set
            {
                m_nextResolver = value;
            }
        }

        /// <summary>
        /// Starts unlocked; only a caller setting Locked changes that.
        /// </summary>
        bool m_locked = false;

        public bool Locked
        {
            get
            {
                return m_locked;
            }
            set
            {
                m_locked = value;
            }
        }
    }
}
