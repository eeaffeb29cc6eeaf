using System;

namespace DalsaDex.Shared.Messages.Experiment
{
	/// <summary>
	/// Annotation data in its raw form as produced.
	/// </summary>
	[Serializable]
	public sealed class AnnotationRawData
	{
		/// <summary>
		/// Данные от конвертера
		/// </summary>
		public Byte[] Data { get; set; }
		/// <summary>
		/// Массив совпадений, если Matches который был передан пользователем был пустым, то в этом массиве будет только одно значение матрица
		/// </summary>
		public String Matches { get; set; }
		/// <summary>
		/// Используемый формат: значение по умолчанию JSON (если используется конвертер, существующий на сервере)
		/// </summary>
		public String Format { get; set; }
	}
}
