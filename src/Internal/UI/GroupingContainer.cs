/*
 * Menu container specialised for GroupingDropDown, adding no members of its own.
 */
namespace DravoTec.WinForms.Internal.UI
{
    internal sealed class GroupingContainer : MenuContainer<GroupingDropDown>
    {
        public GroupingContainer()
        {
        }
    }
}
