/*
 * Tests whether a condition holds for one series point of the data.
 */
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	public interface ICondition
	{
		bool Evaluate(object obj, IData data, int seriesIndex, int pointIndex);
	}
}
