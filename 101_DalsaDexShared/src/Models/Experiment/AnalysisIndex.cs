/*
 * Analysis result bound to one experiment, built on top of AnalysisExtended. It can be created
 * from any AnalysisBase together with an experiment id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Результат анализа
    /// </summary>
    [Serializable]
    public class AnalysisIndex: AnalysisExtended
    {
        public AnalysisIndex()
        {
        }

        /// <summary>
        /// The base chain copies the common fields, and the extended fields too when the source is
        /// an AnalysisExtended; ExperimentId is then set from the argument and Path stays null.
        /// </summary>
        public AnalysisIndex(AnalysisBase analysis, string experimentId)
            : base(analysis)
        {
            ExperimentId = experimentId;
        }


        /// <summary>
        /// Полный путь до папки анализа
        /// </summary>
        public String Path
        {
            get;
            set;
        }

        /// <summary>
        /// Идентификатор эксперимента
        /// </summary>
        public string ExperimentId
        {
            get;
            set;
        }
    }
}
