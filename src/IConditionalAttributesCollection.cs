/*
 * A collection to which ConditionalAttributes items can be added.
 */
namespace DravoTec.WinForms
{
	public interface IConditionalAttributesCollection
	{
		void Add(ConditionalAttributes item);
	}
}
