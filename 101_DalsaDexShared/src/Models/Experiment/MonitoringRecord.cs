/*
 * Status record for one job and its experiment: names, user, device, services, start and finish
 * times, three file progress counters and a status plus details for each stage. Copy transfers
 * every public instance property to another record by reflection. Clone uses Copy to build a new
 * MonitoringRecord, so a newly added read-write property is picked up by both without changes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace DalsaDex.Shared.Models.Experiment
{
    /// <summary>
    /// Запись для отображения в стартовой странице
    /// </summary>
    [Serializable]
    public class MonitoringRecord
    {
        public string JobId { get; set; }
        public string ExperimentId { get; set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        public double DateStart { get; set; }
        public double DateFinish { get; set; }
        /// <summary>
        /// Three total/done counter pairs: all files, files for analysis and files for acquisition.
        /// </summary>
        public int TotalFilesCount { get; set; }
        public int ProcessedFilesCount { get; set; }
        public int TotalAnalysingFilesCount { get; set; }
        public int AnalisedFilesCount { get; set; }
        public int TotalAcquiringFilesCount { get; set; }
        public int AcquiredFilesCount { get; set; }
        /// <summary>
        /// Overall status, then one status for each stage; each stage status is paired with a
        /// details string.
        /// </summary>
        public MonitoringIntStatus Status { get; set; }
        public MonitoringIntStatus AcquisitionStatus { get; set; }
        public string AcquisitionDetails { get; set; }
        public MonitoringIntStatus ImageProcessingStatus { get; set; }
        public string ImageProcessingDetails { get; set; }
        public string ImageProcessingService { get; set; }
        public string Algorithm { get; set; }
        public MonitoringIntStatus AnalysingStatus { get; set; }
        public string AnalysingDetails { get; set; }

        /// <summary>
        /// Ид пользователя, создавшего эксперимент
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Фио пользователя, создавшего эксперимент
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Имя прибора, с которым проводился эксперимент
        /// </summary>
        public string Device { get; set; }

        /// <summary>
        /// Имя сервиса обработки
        /// </summary>
        public string Service { get; set; }

        /// <summary>
        /// Тип записи
        /// </summary>
        public string Type { get; set; }

        public bool CanCalcel { get; set; }
        public string RunActorChildName { get; set; }

        /// <summary>
        /// Что эксперимент был удален
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Что эксперимент заблокирован
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Разделяемость между другими пользователями
        /// </summary>
        public string SharedUsers { get; set; }

        public bool IsPublic { get; set; }

        /// <summary>
        /// Properties are read from the runtime type of this object, so distRecord must be of that
        /// type or derived from it. Values are assigned as they are, which makes a shallow copy. A
        /// property without a setter would make SetValue throw. The method returns distRecord
        /// itself.
        /// </summary>
        public MonitoringRecord Copy(MonitoringRecord distRecord)
        {
            Type t = GetType();
            PropertyInfo[] pi = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in pi)
            {
                var value = p.GetValue(this);
                p.SetValue(distRecord, value);
            }
            return distRecord;
        }

        /// <summary>
        /// Produces a shallow copy whose type is MonitoringRecord.
        /// </summary>
        public MonitoringRecord Clone()
        {
            var copy = new MonitoringRecord();
            return Copy(copy);
        }
    }
}
