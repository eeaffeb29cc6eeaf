/*
 * Keeps one list of per-operation configuration entries, each found by its identifier. Reading an
 * identifier returns its stored string, or an empty string when nothing is stored. Writing either
 * updates the matching entry in place or appends a new entry. The whole list is serialized as a
 * single named item, and Clone copies each entry so that the copy and the original can be edited
 * independently.
 */
using System;
using System.Collections.ObjectModel;
using SoftMaxPro.ParadigmPlugIn.Settings;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn.Properties;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ExternalDataOperationSettings : SerializableObjectImp, IExternalDataOperationSettings, ICloneable
    {
        /// <summary>
        /// When filled only through SetParametersForExternalOperation, the list holds at most one
        /// entry per identifier, because an existing entry is updated rather than added again.
        /// </summary>
        private Collection<ExternalDataOperationSerializedConfig> mAllSettings =
            new Collection<ExternalDataOperationSerializedConfig>();

        public string GetParametersForExternalOperation(string operationId)
        {
            var setting = GetOperationSettingObject(operationId);
            // An unknown identifier and an identifier stored with an empty configuration both
            // return an empty string, so callers cannot tell the two apart.
            return setting != null ? setting.OperationConfiguration : string.Empty;
        }


        public virtual void SetParametersForExternalOperation(string operationId, string operationParameters)
        {
            // A null or empty identifier is rejected before any lookup, so no entry is ever keyed
            // by one through this method.
            if (string.IsNullOrEmpty(operationId))
            {
                throw new ArgumentException(Resources.InvalidIdForExternalOperation);
            }
            var operationSetting = GetOperationSettingObject(operationId);
            if (operationSetting != null)
            {
                // The existing entry object is changed in place, so any reference already held to
                // it sees the new parameters.
                operationSetting.OperationConfiguration = operationParameters;
            }
            else
            {
                mAllSettings.Add(new ExternalDataOperationSerializedConfig(operationId, operationParameters));
            }

        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The list is read from the first element, because the base class contributes no data
            // of its own.
            SerializableObjectUtilities.ReadList(sectionReader.GetFirst(), mAllSettings);
            return true;
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteList(sectionWriter, mAllSettings, "AllOperationSettings");
        }

        public object Clone()
        {

            // Each entry is cloned, so changing parameters on the copy leaves the original's
            // entries untouched.
            var retVal = new ExternalDataOperationSettings();
            foreach (var setting in mAllSettings)
            {

                retVal.mAllSettings.Add((ExternalDataOperationSerializedConfig)setting.Clone());
            }
            return retVal;
        }

        private ExternalDataOperationSerializedConfig GetOperationSettingObject(string operationId)
        {
            foreach (var operationSetting in mAllSettings)
            {
                // String == compares values ordinally and case-sensitively, and the scan returns
                // the first match, so "Abc" and "abc" count as different operations.
                if (operationSetting.OperationId == operationId)
                    return operationSetting;
            }
            return null;
        }
    }
}
