/*
 * Fills the study's series row of the calculator's Y table with GetRelativeChange between each
 * point and the one before it, and writes zero at the first point.
 */
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Galleries;

namespace DravoTec.WinForms
{
    internal class DifferenceProcessor : StudyProcessorBase, IStudyProcessor
    {
        #region IStudyProcessor Members

        public override void CalculateData(SeriesStudy study)
        {
            Internal.IData d = study.Calculator.Data();
            int s = study.SeriesIndex;
            for (int point = 0; point < d.Points; point++)
            {
                // Point 0 has no earlier point to pass as point - 1, so it gets 0. With zero
                // points the loop writes nothing.
                if (point != 0)
                    d.Y[s, point] = study.Calculator.GetRelativeChange(point - 1, point);
                else
                    d.Y[s, point] = 0;
            }
        }
        #endregion


        public DifferenceProcessor(SeriesStudy study) : base(study) 
        {
        }
    }
}
