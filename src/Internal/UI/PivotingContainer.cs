/*
 * Menu container whose drop-down form is PivotGroupMembershipForm; it adds no members of its own.
 */
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI { 
using DravoTec.WinForms.Data;
using DravoTec.WinForms.Data.Controls;

/**
 * Represents PivotingContainer class.
 */
internal class PivotingContainer:MenuContainer<PivotGroupMembershipForm> {
	public PivotingContainer() {
	}
}}
