/*
 * Fills the study's series row of the calculator's Y table with Predict output for every point. It
 * draws that row with a Line gallery instead of the Bar gallery set by the base constructor.
 */
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Galleries;

namespace DravoTec.WinForms
{
    internal class LineProcessor : StudyProcessorBase, IStudyProcessor
    {
        #region IStudyProcessor Members

        public override void CalculateData(SeriesStudy study)
        {
            Internal.IData dat = study.Calculator.Data();
            int x=0;
            int s = study.SeriesIndex;
            // Checked once: if X data exists, each point is predicted at its own X value;
            // otherwise at its index, so point 3 uses 3.
            bool useXValues = dat.X.HasData;
            while (x < dat.Points)
            {
                dat.Y[s, x] = study.Calculator.Predict(useXValues ? dat.X[s, x] : x);
                x++;
            }
        }

        #endregion

        public LineProcessor(SeriesStudy study) : base(study) 
        {
            ((IStudyProcessor)this).Gallery = new DravoTec.WinForms.Galleries.Line(true);
        }

        public override Gallery DefaultGallery
        {
            get
            {
                return Gallery.Lines;
            }
        }
    }
}
