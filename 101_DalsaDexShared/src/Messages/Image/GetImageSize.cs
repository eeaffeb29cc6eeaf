using System;

namespace DalsaDex.Shared.Messages.Image
{
	/// <summary>
	/// Класс сообщений для получения размеров изображения
	/// </summary>
	[Serializable()]
	public class GetImageSize
	{
		/// <summary>
		/// Pyramid level whose image size is wanted.
		/// </summary>
		public Int32 Level { get; set; }

		/// <summary>
		/// Null means no specific zone.
		/// </summary>
		public Int32? ZoneIndex { get; set; } = null;
	}
}
