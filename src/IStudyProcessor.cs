/*
 * Holds gallery types and a default gallery, and calculates a study's data.
 */
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	public interface IStudyProcessor
	{
		IGalleryType Gallery { get; set; }
		IGalleryTypeEx GalleryEx { get; set; }
		Gallery DefaultGallery { get; }
		void CalculateData(SeriesStudy study);
	}
}
