/*
 * Holds a classification model name, an on/off flag, result column names and a map from integer
 * class key to label name and color. The full constructor checks three parallel lists for equal
 * length and zips them by position into that map. The helper methods derive a key-to-color map and
 * a key-to-SegmentationType map from it.
 */
namespace Pellalin.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    using BelleRo.Utilities.Image;

    public class ClassificationTrainingParameters
    {
        public string ClassificationModel { get; private set; }

        public bool UseClassification { get; private set; }

        public IList<string> ClassificationResultColumnNames { get; private set; }

        public IDictionary<int, ClassificationKeyInfo> ClassificationKeyInfoCollection { get; private set; }

        /// <summary>
        /// Default state: empty model name, classification off and empty collections.
        /// </summary>
        public ClassificationTrainingParameters()
        {
            this.ClassificationModel = string.Empty;
            this.UseClassification = false;
            this.ClassificationResultColumnNames = new List<string>();
            this.ClassificationKeyInfoCollection = new Dictionary<int, ClassificationKeyInfo>();
        }

        public ClassificationTrainingParameters(
            string classificationModel, 
            bool useClassification, 
            IEnumerable<string> classificationResultColumnNames,
            IList<int> classificationKeys, 
            IList<string> classificationLabelNames,
            IList<Color> classificationColors)
        {
            if (classificationModel == null)
            {
                throw new ArgumentNullException("classificationModel");
            }

            if (classificationResultColumnNames == null)
            {
                throw new ArgumentNullException("classificationResultColumnNames");
            }

            if (classificationLabelNames == null)
            {
                throw new ArgumentNullException("classificationLabelNames");
            }

            if (classificationKeys == null)
            {
                throw new ArgumentNullException("classificationKeys");
            }

            if (classificationColors == null)
            {
                throw new ArgumentNullException("classificationColors");
            }

            // Only labels, colors and keys must agree in count; the result column names are not
            // checked against them.
            if (classificationLabelNames.Count() != classificationColors.Count()
                || classificationLabelNames.Count() != classificationKeys.Count())
            {
                throw new ArgumentException("There must be the same number of label names, colors, and keys");
            }

            this.ClassificationModel = classificationModel;
            this.UseClassification = useClassification;
            // The column names are copied into a new list, so later changes to the caller's
            // sequence do not reach this object.
            this.ClassificationResultColumnNames = new List<string>(classificationResultColumnNames);
            this.ClassificationKeyInfoCollection = new Dictionary<int, ClassificationKeyInfo>();
            
            // A repeated key overwrites its earlier entry, so keys [3, 5, 3] give two entries,
            // with 3 holding the third label and color.
            for (int i = 0; i < classificationKeys.Count(); ++i)
            {
                var key = classificationKeys[i];
                this.ClassificationKeyInfoCollection[key] = new ClassificationKeyInfo(classificationLabelNames[i], classificationColors[i]);
            }
        }
        
        /// <summary>
        /// Keys and colors are paired by position. With fewer colors than keys the indexer throws
        /// IndexOutOfRangeException, extra colors are ignored, and a repeated key keeps its last
        /// color.
        /// </summary>
        internal static IDictionary<int, Color> CreateClassificationColorDictionary(IEnumerable<int> classificationKeys, IEnumerable<Color> classificationColors)
        {
            var colorDictionary = new Dictionary<int, Color>();
            var classificationKeysArray = classificationKeys.ToArray();
            var classificationColorsArray = classificationColors.ToArray();
            for (int i = 0; i < classificationKeysArray.Length; ++i)
            {
                colorDictionary[classificationKeysArray[i]] = classificationColorsArray[i];
            }
            return colorDictionary;
        }

        /// <summary>
        /// Each key in enumeration order gets SegmentationFillerClassCount plus its position. Keys
        /// [7, 2, 9] give 7 the value count+0, 2 count+1 and 9 count+2. A repeated key keeps the
        /// value from its last position.
        /// </summary>
        internal static IDictionary<int, SegmentationType> CreateClassificationTypeDictionary(IEnumerable<int> classificationKeys)
        {
            var typeDictionary = new Dictionary<int, SegmentationType>();
            var fillerType = 0;
            foreach (var key in classificationKeys)
            {
                typeDictionary[key] = (SegmentationType)((int)SegmentationType.SegmentationFillerClassCount + fillerType);
                ++fillerType;
            }

            return typeDictionary;
        }

        /// <summary>
        /// Keys and colors both come from enumerating the same unchanged dictionary, so they line
        /// up position by position.
        /// </summary>
        public IDictionary<int, Color> CreateClassificationColorDictionary()
        {
            var colors = this.ClassificationKeyInfoCollection.Select(i => i.Value.LabelColor);
            return CreateClassificationColorDictionary(this.ClassificationKeyInfoCollection.Keys, colors);
        }

        /// <summary>
        /// Type numbers follow the dictionary's key enumeration order.
        /// </summary>
        public IDictionary<int, SegmentationType> CreateClassificationTypeDictionary()
        {
            return CreateClassificationTypeDictionary(this.ClassificationKeyInfoCollection.Keys);
        }
    }
}
