using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Experiment;

namespace DalsaDex.Shared.Messages.Experiment
{
	/// <summary>
	/// Cell-data query. Collections start empty, not null, so unset filters need no null checks
	/// after plain construction.
	/// </summary>
	[Serializable]
	public sealed class GetCellData
	{
		/// <summary>
		/// Идентификатор анализа
		/// </summary>
		public string AnalysisId { get; set; }

		/// <summary>
		/// Список зон
		/// </summary>
		public IEnumerable<Int32> Zones { get; set; } = new List<Int32>();
		/// <summary>
		/// Список ячеек
		/// </summary>
		public IEnumerable<Int32> Cells { get; set; } = new List<Int32>();

		/// <summary>
		/// Paging: null start or count means no limit on that side; for example 100 and 50 ask for
		/// cells 100 to 149.
		/// </summary>
		public Nullable<Int32> StartCell { get; set; }

		/// <summary>
		/// Null leaves the number of returned cells unbounded.
		/// </summary>
		public Nullable<Int32>  CountCell { get; set; }
		/// <summary>
		/// Список условий фильтрации по данным
		/// </summary>
		public IEnumerable<DataTypeFilterGroupSimple> Filters { get; set; } = new List<DataTypeFilterGroupSimple>();
		/// <summary>
		/// Список условий фильтрации класса формирования выборки и обозначения 
		/// </summary>
		public IEnumerable<IEnumerable<DataTypeFilterSimple>>Selection { get; set; } = new List<List<DataTypeFilterSimple>>();
		/// <summary>
		/// Сортировки при выборке
		/// </summary>
        public IEnumerable<WellSortSimple> Sort { get; set; } = new List<WellSortSimple>();
		/// <summary>
		/// Идентификаторы колонок для теплокарт
		/// </summary>
		public IEnumerable<String> Heatmap { get; set; } = new List<string>();
		/// <summary>
		/// Нужно ли группировать данные
		/// </summary>
		public Boolean ForceGroup { get; set; }
		/// <summary>
		/// Опции вывода строковых данных
		/// </summary>
		public Boolean StringValues { get; set; }

        /// <summary>
        /// A single string, unlike the Heatmap list above.
        /// </summary>
        public String HeatmapGroupped { get; set; }

		public Boolean ForceGetZoneName { get; set; }

		/// <summary>
		/// Columns to return; the list starts empty.
		/// </summary>
		public IEnumerable<String> Return { get; set; } = new List<string>();
	}
}
