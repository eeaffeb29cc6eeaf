/*
 * Holds the fixed names and value types of the measurement database's tables, columns and indexes,
 * along with helpers that build per-measurement-set table names and map database type names to
 * .NET types. Each column is one shared DbColumnInfo, and the required-column dictionaries are
 * built from those instances' Name and DataType, so the same strings and types are reused
 * everywhere. Table names that vary by measurement set are formed by appending the set ID, and
 * their index names are built from those table names. All fields are static and are initialized
 * once, in declaration order, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BelleRo.Utilities;

namespace BelleRo.Measurement
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public static class DbConstants
    {
        /// <summary>
        /// Name and value columns of the GlobalInfo required-column set. Both are typed string, so
        /// every value stored under a parameter name is required to be text.
        /// </summary>
        private static readonly DbColumnInfo s_parameterName = new DbColumnInfo("ParameterName", typeof(string));
        public static DbColumnInfo ParameterName
        {
            get { return s_parameterName; }
        }

        private static readonly DbColumnInfo s_parameterValue = new DbColumnInfo("ParameterValue", typeof(string));
        public static DbColumnInfo ParameterValue
        {
            get { return s_parameterValue; }
        }

        /// <summary>
        /// Unlike the column entries, this is a plain string rather than a DbColumnInfo.
        /// </summary>
        private const string _parameterDatabaseVersion = "DatabaseVersion";
        public static string ParameterDatabaseVersion
        {
            get { return _parameterDatabaseVersion; }
        }

        /// <summary>
        /// As written, the default and current versions share the values 1, 0, 0. Because they are
        /// separate constants, raising the current version leaves DefaultDatabaseVersion unchanged.
        /// </summary>
        private const int _defaultDatabaseMajorVersion = 1;
        private const int _defaultDatabaseMinorVersion = 0;
        private const int _defaultDatabaseReleaseVersion = 0;
        private const int _currentDatabaseMajorVersion = 1;
        private const int _currentDatabaseMinorVersion = 0;
        private const int _currentDatabaseReleaseVersion = 0;
        /// <summary>
        /// Builds a new ThreeDigitVersion on every read from the three current constants, in major,
        /// minor, release order.
        /// </summary>
        public static ThreeDigitVersion CurrentDatabaseVersion
        {
            get { return new ThreeDigitVersion(_currentDatabaseMajorVersion, _currentDatabaseMinorVersion, _currentDatabaseReleaseVersion); }
        }

        /// <summary>
        /// Also built fresh on each read, here from the default constants.
        /// </summary>
        public static ThreeDigitVersion DefaultDatabaseVersion
        {
            get { return new ThreeDigitVersion(_defaultDatabaseMajorVersion, _defaultDatabaseMinorVersion, _defaultDatabaseReleaseVersion); }
        }
        
        /// <summary>
        /// ID columns are typed long, while step and size columns are typed int. This split matches
        /// GetColumnDataType, where "integer" maps to long and "int" maps to int.
        /// </summary>
        private static readonly DbColumnInfo s_eventMarkId = new DbColumnInfo("EventMarkID", typeof(long));
        public static DbColumnInfo EventMarkId
        {
            get { return s_eventMarkId; }
        }
        
        /// <summary>
        /// ZStep, TStep, ChannelStep and StagePositionStep are the four step columns of the
        /// PlaneInfo required-column set. The PlaneInfo index name below lists them in the order Z,
        /// T, stage position, channel.
        /// </summary>
        private static readonly DbColumnInfo s_zStep = new DbColumnInfo("ZStep", typeof(int));
        public static DbColumnInfo ZStep
        {
            get { return s_zStep; }
        }

        /// <summary>
        /// The column is named TStep, not TimeStep, so SQL text and lookups must use TimeStep.Name
        /// rather than the property name.
        /// </summary>
        private static readonly DbColumnInfo s_timeStep = new DbColumnInfo("TStep", typeof(int));
        public static DbColumnInfo TimeStep
        {
            get { return s_timeStep; }
        }

        private static readonly DbColumnInfo s_channelStep = new DbColumnInfo("ChannelStep", typeof(int));
        public static DbColumnInfo ChannelStep
        {
            get { return s_channelStep; }
        }

        private static readonly DbColumnInfo s_stagePositionStep = new DbColumnInfo("StagePositionStep", typeof(int));
        public static DbColumnInfo StagePositionStep
        {
            get { return s_stagePositionStep; }
        }

        private static readonly DbColumnInfo s_width = new DbColumnInfo("Width", typeof(int));
        public static DbColumnInfo Width
        {
            get { return s_width; }
        }
        
        private static readonly DbColumnInfo s_height = new DbColumnInfo("Height", typeof(int));
        public static DbColumnInfo Height
        {
            get { return s_height; }
        }
        private static readonly DbColumnInfo s_depth = new DbColumnInfo("Depth", typeof(int));
        public static DbColumnInfo Depth
        {
            get { return s_depth; }
        }

        /// <summary>
        /// Timestamp is shared by the EventMark and MeasurementSet required-column sets, so
        /// changing its name or type changes what both tables require.
        /// </summary>
        private static readonly DbColumnInfo s_timestamp = new DbColumnInfo("Timestamp", typeof(DateTime));
        public static DbColumnInfo Timestamp
        {
            get { return s_timestamp; }
        }

        /// <summary>
        /// ElapsedTime is in none of the required-column sets. It is listed further down as a
        /// calculated PlaneInfo column instead.
        /// </summary>
        private static readonly DbColumnInfo s_elapsedTime = new DbColumnInfo("ElapsedTime", typeof(double));
        public static DbColumnInfo ElapsedTime
        {
            get { return s_elapsedTime; }
        }

        /// <summary>
        /// Category and Annotation are the two string columns of the EventMark set.
        /// </summary>
        private static readonly DbColumnInfo s_category = new DbColumnInfo("Category", typeof(string));
        public static DbColumnInfo Category
        {
            get { return s_category; }
        }

        private static readonly DbColumnInfo s_annotation = new DbColumnInfo("Annotation", typeof(string));
        public static DbColumnInfo Annotation
        {
            get { return s_annotation; }
        }

        private static readonly DbColumnInfo s_description = new DbColumnInfo("Description", typeof(string));
        public static DbColumnInfo Description
        {
            get { return s_description; }
        }
        /// <summary>
        /// PlaneInfoID is shared by the PlaneInfo, MultiPlaneMapping, measurement, summary
        /// measurement and segmentation required-column sets, so renaming it affects all five.
        /// </summary>
        private static readonly DbColumnInfo s_planeInfoId = new DbColumnInfo("PlaneInfoID", typeof(long));
        public static DbColumnInfo PlaneInfoId
        {
            get { return s_planeInfoId; }
        }

        /// <summary>
        /// ObjectID also names a per-set index, built by GetMeasurementTableObjectIdIndexName.
        /// </summary>
        private static readonly DbColumnInfo s_objectId = new DbColumnInfo("ObjectID", typeof(long));
        public static DbColumnInfo ObjectId
        {
            get { return s_objectId; }
        }

        private static readonly DbColumnInfo s_measurementId = new DbColumnInfo("MeasurementID", typeof(long));
        public static DbColumnInfo MeasurementId
        {
            get { return s_measurementId; }
        }

        /// <summary>
        /// MultiPlaneID appears in the measurement and summary measurement sets, while
        /// MultiPlaneMappingID belongs to the MultiPlaneMapping set.
        /// </summary>
        private static readonly DbColumnInfo s_multiPlaneId = new DbColumnInfo("MultiPlaneID", typeof(long));
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
        public static DbColumnInfo MultiPlaneId
        {
            get { return s_multiPlaneId; }
        }

        private static readonly DbColumnInfo s_multiPlaneMappingId = new DbColumnInfo("MultiPlaneMappingID", typeof(long));
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
        public static DbColumnInfo MultiPlaneMappingId
        {
            get { return s_multiPlaneMappingId; }
        }

        /// <summary>
        /// The property is called SegmentationObjectId, but the column it names is SegmentationID,
        /// so code must use SegmentationObjectId.Name to get the real column name.
        /// </summary>
        private static readonly DbColumnInfo s_segmentationObjectId = new DbColumnInfo("SegmentationID", typeof(long));
        public static DbColumnInfo SegmentationObjectId
        {
            get { return s_segmentationObjectId; }
        }

        private static readonly DbColumnInfo s_summaryMeasurementId = new DbColumnInfo("SummaryMeasurementID", typeof(long));
        public static DbColumnInfo SummaryMeasurementId
        {
            get { return s_summaryMeasurementId; }
        }

        /// <summary>
        /// Typed long, like the measurementSetId parameter taken by the name-building methods
        /// below.
        /// </summary>
        private static readonly DbColumnInfo s_measurementSetId = new DbColumnInfo("MeasurementSetID", typeof(long));
        public static DbColumnInfo MeasurementSetId
        {
            get { return s_measurementSetId; }
        }

        /// <summary>
        /// The MeasurementSet table's name columns are TransformName and CustomName, with no
        /// MeasurementSet prefix.
        /// </summary>
        private static readonly DbColumnInfo s_measurementSetTransformName = new DbColumnInfo("TransformName", typeof(string));
        public static DbColumnInfo MeasurementSetTransformName
        {
            get { return s_measurementSetTransformName; }
        }

        private static readonly DbColumnInfo s_measurementSetCustomName = new DbColumnInfo("CustomName", typeof(string));
        public static DbColumnInfo MeasurementSetCustomName
        {
            get { return s_measurementSetCustomName; }
        }

        /// <summary>
        /// SegmentationBlobID appears in both the segmentation and segmentation blob sets.
        /// SegmentationBlob is typed byte[], the type GetColumnDataType returns for "blob".
        /// </summary>
        private static readonly DbColumnInfo s_segmentationBlobId = new DbColumnInfo("SegmentationBlobID", typeof(long));
        public static DbColumnInfo SegmentationBlobID
        {
            get { return s_segmentationBlobId; }
        }

        private static readonly DbColumnInfo s_segmentationBlob = new DbColumnInfo("SegmentationBlob", typeof(byte[]));
        public static DbColumnInfo SegmentationBlob
        {
            get { return s_segmentationBlob; }
        }

        /// <summary>
        /// Fixed table names shared by all measurement sets. Per-set tables come from the
        /// Get...TableName methods instead.
        /// </summary>
        private const string _globalInfoTable = "GlobalInfo";
        public static string GlobalInfoTable
        {
            get { return _globalInfoTable; }
        }

        private const string _planeInfoTable = "PlaneInfo";
        public static string PlaneInfoTable
        {
            get { return _planeInfoTable; }
        }

        /// <summary>
        /// Index names are plain strings. The per-set index names built below follow the same
        /// Index_&lt;table&gt;_&lt;column&gt; pattern that this PlaneInfo index uses.
        /// </summary>
        private const string _planeInfoTableIndexPlaneInfoId = "Index_PlaneInfo_PlaneInfoID";
        public static string PlaneInfoTableIndexPlaneInfoId
        {
            get { return _planeInfoTableIndexPlaneInfoId; }
        }

        private const string _planeInfoTableIndexPlaneLocationSteps = "Index_PlaneInfo_ZStep_TStep_StagePositionStep_ChannelStep";
        public static string PlaneInfoTableIndexPlaneLocationSteps
        {
            get { return _planeInfoTableIndexPlaneLocationSteps; }
        }

        private const string _measurementSetTable = "MeasurementSet";
        public static string MeasurementSetTable
        {
            get { return _measurementSetTable; }
        }

        private const string _eventMarkTable = "EventMark";
        public static string EventMarkTable
        {
            get { return _eventMarkTable; }
        }

        private const string _multiPlaneMappingTable = "MultiPlaneMapping";
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
        public static string MultiPlaneMappingTable
        {
            get { return _multiPlaneMappingTable; }
        }

        /// <summary>
        /// Each required-column dictionary maps a column name to its expected .NET type. Static
        /// initializers run in textual order, so every DbColumnInfo field read here must be
        /// declared above; otherwise its property returns null and reading Name throws during type
        /// initialization. A name repeated within one initializer makes Add throw
        /// ArgumentException, also at type initialization.
        /// </summary>
        private static readonly Dictionary<string, Type> s_requiredColumnsGlobalInfoTable = new Dictionary<string, Type>
        {
            { ParameterName.Name, ParameterName.DataType },
            { ParameterValue.Name, ParameterValue.DataType }
        };
        /// <summary>
        /// The getter hands out the single shared Dictionary, not a copy, so any entry a caller
        /// adds or removes is seen by every later caller. The same holds for each RequiredColumns
        /// property below.
        /// </summary>
        public static Dictionary<string, Type> RequiredColumnsGlobalInfoTable
        {
            get { return s_requiredColumnsGlobalInfoTable; }
        }
        
        /// <summary>
        /// PlaneInfo requires its ID plus the four step columns. The calculated ElapsedTime column
        /// is not required.
        /// </summary>
        private static readonly Dictionary<string, Type> s_requiredColumnsPlaneInfoTable = new Dictionary<string, Type>
        {
            { PlaneInfoId.Name, PlaneInfoId.DataType },
            { ZStep.Name, ZStep.DataType },
            { TimeStep.Name, TimeStep.DataType },
            { ChannelStep.Name, ChannelStep.DataType },
            { StagePositionStep.Name, StagePositionStep.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsPlaneInfoTable
        {
            get { return s_requiredColumnsPlaneInfoTable; }
        }

        /// <summary>
        /// EventMark rows carry a time step but no Z, channel or stage step.
        /// </summary>
        private static readonly Dictionary<string, Type> s_requiredColumnsEventMarkTable = new Dictionary<string, Type>
        {
            { EventMarkId.Name, EventMarkId.DataType },
            { TimeStep.Name, TimeStep.DataType },
            { Timestamp.Name, Timestamp.DataType },
            { Category.Name, Category.DataType },
            { Annotation.Name, Annotation.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsEventMarkTable
        {
            get { return s_requiredColumnsEventMarkTable; }
        }
        
        private static readonly Dictionary<string, Type> s_requiredColumnsMeasurementSetTable = new Dictionary<string, Type>
        {
            { MeasurementSetId.Name, MeasurementSetId.DataType },
            { MeasurementSetTransformName.Name, MeasurementSetTransformName.DataType },
            { MeasurementSetCustomName.Name, MeasurementSetCustomName.DataType },
            { Description.Name, Description.DataType },
            { Timestamp.Name, Timestamp.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsMeasurementSetTable
        {
            get { return s_requiredColumnsMeasurementSetTable; }
        }

        private static readonly Dictionary<string, Type> s_requiredColumnsMultiPlaneMappingTable = new Dictionary<string, Type>
        {
            { MultiPlaneMappingId.Name, MultiPlaneMappingId.DataType },
            { PlaneInfoId.Name, PlaneInfoId.DataType }
        };
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
        public static Dictionary<string, Type> RequiredColumnsMultiPlaneMappingTable
        {
            get { return s_requiredColumnsMultiPlaneMappingTable; }
        }

        /// <summary>
        /// All five required measurement columns are long IDs.
        /// </summary>
        private static readonly Dictionary<string, Type> s_requiredColumnsMeasurementTable = new Dictionary<string, Type>
        {
            { MeasurementId.Name, MeasurementId.DataType },
            { ObjectId.Name, ObjectId.DataType },
            { PlaneInfoId.Name, PlaneInfoId.DataType },
            { MultiPlaneId.Name, MultiPlaneId.DataType },
            { SegmentationObjectId.Name, SegmentationObjectId.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsMeasurementTable
        {
            get { return s_requiredColumnsMeasurementTable; }
        }

        private static readonly Dictionary<string, Type> s_requiredColumnsSummaryMeasurementTable = new Dictionary<string, Type>
        {
            { SummaryMeasurementId.Name, SummaryMeasurementId.DataType }, 
            { PlaneInfoId.Name, PlaneInfoId.DataType },
            { MultiPlaneId.Name, MultiPlaneId.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsSummaryMeasurementTable
        {
            get { return s_requiredColumnsSummaryMeasurementTable; }
        }

        /// <summary>
        /// The segmentation set holds only PlaneInfoID and SegmentationBlobID. The blob bytes live
        /// in the separate blob set, which shares the SegmentationBlobID column.
        /// </summary>
        private static readonly Dictionary<string, Type> s_requiredColumnsSegmentationTable = new Dictionary<string, Type>
        {
            { PlaneInfoId.Name, PlaneInfoId.DataType },
            { SegmentationBlobID.Name, SegmentationBlobID.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsSegmentationTable
        {
            get { return s_requiredColumnsSegmentationTable; }
        }

        private static readonly Dictionary<string, Type> s_requiredColumnsSegmentationBlobTable = new Dictionary<string, Type>
        {
            { SegmentationBlobID.Name, SegmentationBlobID.DataType },
            { SegmentationBlob.Name, SegmentationBlob.DataType }
        };
        public static Dictionary<string, Type> RequiredColumnsSegmentationBlobTable
        {
            get { return s_requiredColumnsSegmentationBlobTable; }
        }
        
        /// <summary>
        /// Lists the columns marked as calculated; ElapsedTime must be declared above this field
        /// for the initializer to see it. The property exposes the same List instance typed as
        /// IEnumerable.
        /// </summary>
        private static readonly List<DbColumnInfo> s_CalculatedPlaneInfoColumns = new List<DbColumnInfo>()
        {
            ElapsedTime
        };
        public static IEnumerable<DbColumnInfo> CalculatedPlaneInfoColumns
        {
            get { return s_CalculatedPlaneInfoColumns; }
        }

        /// <summary>
        /// Maps each calculated column's name to the names of the columns it depends on.
        /// ElapsedTime lists CreationTime, a name that appears only here as a literal and not as a
        /// DbColumnInfo.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<string>> s_calculatedColumnDependencies = new Dictionary<string, IEnumerable<string>>
        {
            { 
                ElapsedTime.Name, 
                new List<string>
                {
                    "CreationTime"
                }
            }
        };
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static Dictionary<string, IEnumerable<string>> CalculatedColumnDependencies
        {
            get { return s_calculatedColumnDependencies; }
        }

        /// <summary>
        /// Because this is a const, its value 0 is copied into calling assemblies at compile time,
        /// so changing it requires rebuilding those callers.
        /// </summary>
        public const int PlaneInfoTableMeasurementId = 0;

        #region Methods to get measurement-set specific table/column names

        /// <summary>
        /// Example: measurementSetId 42 gives "Measurement42". InvariantCulture keeps the number as
        /// plain digits, with a leading '-' if negative, whatever the current culture.
        /// </summary>
        public static string GetMeasurementTableName(long measurementSetId)
        {
            return string.Format(CultureInfo.InvariantCulture, "Measurement{0}", measurementSetId);
        }

        /// <summary>
        /// For set 42 this gives "Index_Measurement42_PlaneInfoID", so changing
        /// GetMeasurementTableName also changes its index names.
        /// </summary>
        public static string GetMeasurementTablePlaneInfoIdIndexName(long measurementSetId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Index_{0}_{1}",
                GetMeasurementTableName(measurementSetId),
                PlaneInfoId.Name);
        }

        /// <summary>
        /// For set 42 this gives "Index_Measurement42_ObjectID".
        /// </summary>
        public static string GetMeasurementTableObjectIdIndexName(long measurementSetId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Index_{0}_{1}",
                GetMeasurementTableName(measurementSetId),
                ObjectId.Name);
        }
        
        /// <summary>
        /// Distinct prefixes keep each set's tables apart: set 7 yields Measurement7,
        /// MeasurementInputs7, SummaryMeasurement7, Segmentation7 and SegmentationBlob7.
        /// </summary>
        public static string GetMeasurementInputsTableName(long measurementSetId)
        {
            return string.Format(CultureInfo.InvariantCulture, "MeasurementInputs{0}", measurementSetId);
        }
        
        public static string GetSummaryMeasurementTableName(long measurementSetId)
        {
            return string.Format(CultureInfo.InvariantCulture, "SummaryMeasurement{0}", measurementSetId);
        }

        public static string GetSegmentationBlobTableName(long measurementSetId)
        {
            return string.Format(CultureInfo.InvariantCulture, "SegmentationBlob{0}", measurementSetId);
        }

        /// <summary>
        /// For set 42 this gives "Index_SegmentationBlob42_SegmentationBlobID".
        /// </summary>
        public static string GetSegmentationBlobTableIndexName(long measurementSetId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Index_{0}_{1}",
                GetSegmentationBlobTableName(measurementSetId),
                SegmentationBlobID.Name);
        }

        public static string GetSegmentationTableName(long measurementSetId)
        {
            return string.Format(CultureInfo.InvariantCulture, "Segmentation{0}", measurementSetId);
        }

        /// <summary>
        /// For set 42 this gives "Index_Segmentation42_PlaneInfoID".
        /// </summary>
        public static string GetSegmentationTablePlaneInfoIdIndexName(long measurementSetId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Index_{0}_{1}",
                GetSegmentationTableName(measurementSetId),
                PlaneInfoId.Name);
        }

        /// <summary>
        /// For set 42 this gives "Index_Segmentation42_SegmentationBlobID".
        /// </summary>
        public static string GetSegmentationTableSegmentationBlobIdIndexName(long measurementSetId)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Index_{0}_{1}",
                GetSegmentationTableName(measurementSetId),
                SegmentationBlobID.Name);
        }
        #endregion Methods to get measurement-set specific table/column names

        /// <summary>
        /// Maps a database type name to the .NET type used to hold its values. Matching is exact
        /// and case-sensitive, so "INTEGER" or "Double" fall through to the default and give
        /// object, and a null name also reaches the default.
        /// </summary>
        public static Type GetColumnDataType(string databaseColumnDataTypeName)
        {
            switch (databaseColumnDataTypeName)
            {
                // "System.Double" is accepted here alongside "double", but
                // GetColumnDataTypeForQuery does not accept it.
                case "double":
                case "System.Double":
                    return typeof(double);
                case "nvarchar":
                    return typeof(string);
                // Here "integer" gives long while "int" gives int, matching the ID and step column
                // types above.
                case "integer":
                    return typeof(long);
                case "int":
                    return typeof(int);
                case "bool":
                case "boolean":
                    return typeof(bool);
                case "timestamp":
                case "datetime":
                    return typeof(DateTime);
                case "blob":
                    return typeof(byte[]);
                default:
                    return typeof(object);
            }            
        }
        /// <summary>
        /// Query variant of GetColumnDataType. It differs in that "int" also maps to long and
        /// "System.Double" falls to the default; for example, "int" gives int there but long here.
        /// </summary>
        public static Type GetColumnDataTypeForQuery(string databaseColumnDataTypeName)
        {
            switch (databaseColumnDataTypeName)
            {
                case "double":
                    return typeof(double);
                case "nvarchar":
                    return typeof(string);
                case "integer":
                case "int":
                    return typeof(long);
                case "bool":
                case "boolean":
                    return typeof(bool);
                case "timestamp":
                case "datetime":
                    return typeof(DateTime);
                case "blob":
                    return typeof(byte[]);
                default:
                    return typeof(object);
            }
        }
    }
}
