using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data;

namespace SysaVo.WinForms.Internal
{
	// How a group membership puts values into groups (DataField.IGroupMembership is its public face).
	public interface IGroupMembershipEx
	{
		object GetGroupKey(object value);
		string GetGroupLabel(object key, DataField field);
		IOperand<bool> CreateFilterCondition(IOperand<object> field, IOperand<object> value);
		Control GetInputControls();
	}
}
