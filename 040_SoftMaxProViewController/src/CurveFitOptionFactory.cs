/*
 * Builds the curve-fit choices for a picker from an XML metadata file next to the executing
 * assembly, plus formula-function entries added at run time. The first call to GetOptions or
 * GetOption parses the file twice into static lists shared by all instances. One list is for
 * normal fits; the other is for global fits and leaves out the four- and five-parameter models.
 * Each parsed option gets the id "categoryId,modelId". Formula-function items are kept per
 * instance, are maintained by the Clear, Add and Sort methods, and are appended only to the
 * normal-fit list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using SoftMaxPro.ViewController.Properties;

namespace SoftMaxPro.ViewController
{
    internal class CurveFitOptionFactory : ICurveFitOptionFactory
    {
        /// <summary>
        /// Category id used by GetOption as its fallback; it is matched as a prefix of option ids.
        /// </summary>
        private const string CategoryAllId = "all";
        private const string MultipleCurveFitId = "Multiple";

        /// <summary>
        /// Help image size read from the root element; HasSize is true only when both width and
        /// height parsed as integers, and only then are they copied onto options.
        /// </summary>
        private struct HelpImageSize
        {
            public HelpImageSize(int width, int height, bool hasSize)
            {
                HasSize = hasSize;
                Width = width;
                Height = height;
            }

            public readonly int Width;
            public readonly int Height;
            public readonly bool HasSize;
        }

        //List of formula functions
        private List<CurveFitOptionComboItem> mFormulaFunctionItems;

        private const string HelpImageWithAttributeName = "HelpImageWidth";
        private const string HelpImageHeightAttributeName = "HelpImageHeight";
        private const string HelpIdAttributeName = "HelpId";
        private const string CurveFitCategoryElementName = "Category";
        private const string CurveFitCategoryIdAttributeName = "Id";
        /// <summary>
        /// The metadata file is read from CurveFitData/CurveFitPickerMetadata.xml under the folder
        /// of the executing assembly.
        /// </summary>
        private const string CurveFitPickerXmlFileName = "CurveFitPickerMetadata.xml";
        private const string CurveFitDataSubFolder = "CurveFitData";
        private const string CurveFitCategoryNameAttributeName = "Name";
        private const string CurveFitElementName = "CurveFit";
        private const string CurveFitModelAttributeName = "Model";
        private const string CurveFitModelIdAttributeName = "Id";
        private const string CurveFitDisplayTextAttributeName = "DisplayText";
        private const string CurveFitHelpImageUriAttributeName = "HelpImageUri";
        /// <summary>
        /// Models that ExtractCurveFitCategory skips when it builds the global-fit list.
        /// </summary>
        private static readonly DocumentModelWrapper.FitModel[] IncompatableGlobalFitModels = new[]
            {
                DocumentModelWrapper.FitModel.FourP,
                DocumentModelWrapper.FitModel.FiveP,
            };

        /// <summary>
        /// Set from the Name attribute of the category whose Id is "all".
        /// </summary>
        private string CategoryAllName { get; set; }

        /// <summary>
        /// Static caches, so the XML is parsed once per process; Initialize fills both whenever
        /// _allOptions is null.
        /// </summary>
        private static IEnumerable<CurveFitOptionComboItem> _allOptions;
        private static IEnumerable<CurveFitOptionComboItem> _allGlobalFitOptions;

        public IEnumerable<CurveFitOptionComboItem> GetOptions(bool isGlobalFit)
        {
            Initialize();
            // The global list is returned as cached and without formula items; the normal list is
            // copied, so appending formula items leaves the cache unchanged.
            if (isGlobalFit) return _allGlobalFitOptions;
            var options = new List<CurveFitOptionComboItem>(_allOptions);
            if (mFormulaFunctionItems != null) options.AddRange(mFormulaFunctionItems);
            return options;
        }

        /// <summary>
        /// Builds a new NoFit item with category "All" and id "Multiple" each time it is called; it
        /// is not taken from the cache.
        /// </summary>
        public CurveFitOptionComboItem GetMultipleCurveFitOption()
        {
            return new CurveFitOptionComboItem(
                DocumentModelWrapper.FitModel.NoFit,
                Resources.CurveFitOptionComboItem_Multiple,
                "All",
                MultipleCurveFitId
                );
        }

        /// <summary>
        /// Formula functions are matched by id, ignoring case, among the added items; with no
        /// match, a bare item for the model is returned. Other models need an exact id and model
        /// match in the normal list. Otherwise the first option in the "all" category with that
        /// model is used, so a null id for a model listed there returns its "all,..." entry. First
        /// throws InvalidOperationException if the model is not listed there.
        /// </summary>
        public CurveFitOptionComboItem GetOption(DocumentModelWrapper.FitModel model, string id = null)
        {
            Initialize();
            if (model == DocumentModelWrapper.FitModel.FormulaFunction)
            {
                if (mFormulaFunctionItems != null)
                {
                    foreach (var item in mFormulaFunctionItems)
                    {
                        if (string.Equals(item.Id, id, StringComparison.OrdinalIgnoreCase)) return item;
                    }
                }
                return new CurveFitOptionComboItem(model);
            }
            //NDC3269:We don't know whether it is global fit or normal curot fit in here. 
            return _allOptions.FirstOrDefault(option => option.Id == id && option.Option == model)
                   ?? _allOptions.First(item => IsIdOfCategory(item.Id, CategoryAllId) && item.Option == model);
        }

        public void ClearFormulaFunctionItems()
        {
            if (mFormulaFunctionItems != null) mFormulaFunctionItems.Clear();
        }

        /// <summary>
        /// Adds two entries for each function, one in category "Custom" and one in "All"; both use
        /// the function name as display text and as id.
        /// </summary>
        public void AddFormulaFunctionItem(string functionName)
        {
            if (mFormulaFunctionItems == null)
                mFormulaFunctionItems = new List<CurveFitOptionComboItem>();

            mFormulaFunctionItems.Add(new CurveFitOptionComboItem(DocumentModelWrapper.FitModel.FormulaFunction, functionName, "Custom", functionName));
            mFormulaFunctionItems.Add(new CurveFitOptionComboItem(DocumentModelWrapper.FitModel.FormulaFunction, functionName, "All", functionName));
        }

        /// <summary>
        /// Sorts by display text, ignoring case; the two entries of one function have equal keys.
        /// </summary>
        public void SortFormulaFunctionItems()
        {
            if (mFormulaFunctionItems != null)
                mFormulaFunctionItems.Sort((item1, item2)
                                           => string.Compare(item1.DisplayText, item2.DisplayText,
                                                             StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Both caches are filled together on the first call, and the XML file is read once for
        /// each list.
        /// </summary>
        private void Initialize()
        {
            if (_allOptions == null)
            {
                _allOptions = GetCurveFitOptionCategories(false);
                _allGlobalFitOptions = GetCurveFitOptionCategories(true);
            }
        }

        /// <summary>
        ///     Get list of curve fit option categories
        /// </summary>
        /// <returns>List of curve fit option categories</returns>
        private IEnumerable<CurveFitOptionComboItem> GetCurveFitOptionCategories(bool isGlobalFit)
        {
            var retList = new List<CurveFitOptionComboItem>();
            string curveFitAssemblyLocation = Assembly.GetExecutingAssembly().Location;
            string rootCurveFitModelInfoPath = Path.GetDirectoryName(curveFitAssemblyLocation);
            // XElement.Load throws if the file is missing or is not valid XML; nothing in this
            // class catches that.
            XElement curveFitInfoRoot = XElement.Load(Path.Combine(rootCurveFitModelInfoPath, CurveFitDataSubFolder,
                                                                   CurveFitPickerXmlFileName));
            int? helpImageHeight = GetIntAttributeValue(curveFitInfoRoot, HelpImageHeightAttributeName);
            int? helpImageWidth = GetIntAttributeValue(curveFitInfoRoot, HelpImageWithAttributeName);
            // A missing or unparsable size becomes 0 with HasSize false, so ExtractCurveFit leaves
            // the option sizes unset.
            HelpImageSize helpImageSize = new HelpImageSize(helpImageWidth ?? 0, helpImageHeight ?? 0, helpImageHeight != null && helpImageWidth != null);
            foreach (var categoryElement in curveFitInfoRoot.Elements(CurveFitCategoryElementName))
            {
                retList.AddRange(ExtractCurveFitCategory(isGlobalFit, categoryElement, helpImageSize));
            }
            return retList;
        }

        /// <summary>
        /// Returns null when the attribute is absent or is not an integer; for example "120" gives
        /// 120 and "abc" gives null.
        /// </summary>
        private static int? GetIntAttributeValue(XElement elementFrom, string attributeName)
        {
            int? retVal = null;
            var xAttribute = elementFrom.Attribute(attributeName);
            if (xAttribute != null)
            {
                int val;
                if (int.TryParse(xAttribute.Value, out val))
                {
                    retVal = val;
                }
            }
            return retVal;
        }

        /// <summary>
        ///     Extract curve fit option category from XmlElement
        /// </summary>
        /// <param name="categoryElement">XmlElement contain category elements</param>
        /// <returns>Curve fit option category</returns>
        private List<CurveFitOptionComboItem> ExtractCurveFitCategory(bool isGlobalFit, XElement categoryElement, HelpImageSize helpImageSize)
        {
            // Name and Id are required attributes; if either is missing, .Value throws
            // NullReferenceException.
            string categoryName = categoryElement.Attribute(CurveFitCategoryNameAttributeName).Value;
            string id = categoryElement.Attribute(CurveFitCategoryIdAttributeName).Value;
            if (id.Equals(CategoryAllId))
            {
                this.CategoryAllName = categoryName;
            }
            var curveFits = new List<CurveFitOptionComboItem>();
            foreach (var curveFitElement in categoryElement.Elements(CurveFitElementName))
            {
                DocumentModelWrapper.FitModel model;
                string modelString = curveFitElement.Attribute(CurveFitModelAttributeName).Value;
                // The Model text must name a FitModel member; this Enum.TryParse overload is
                // case-sensitive and also accepts numeric strings. Any other value aborts the
                // whole load.
                if (!Enum.TryParse(modelString, out model))
                {
                    throw new Exception(
                        "Failed to parse curve fit picker metadata file.  model " + modelString +
                        " is not parsable to FitModel");
                }
                if (isGlobalFit && IncompatableGlobalFitModels.Contains(model))
                {
                    //ignore formulas that aren't relevant to global fit
                    continue;
                }
                curveFits.Add(ExtractCurveFit(curveFitElement, model, categoryName, id, helpImageSize));
            }
            return curveFits;
        }

        /// <summary>
        ///     Extract curve fit option from XmlElement
        /// </summary>
        /// <param name="curveFitElement">XmlElement contains CurveFit element</param>
        /// <param name="model">model after converted from string</param>
        /// <param name="categoryName">category name</param>
        /// <returns>Curve fit option item</returns>
        private CurveFitOptionComboItem ExtractCurveFit(XElement curveFitElement, DocumentModelWrapper.FitModel model, string categoryName,
                                                        string categoryId, HelpImageSize helpImageSize)
        {
            // DisplayText, HelpImageUri and the model Id attribute are required; HelpId is
            // optional.
            string displayText = curveFitElement.Attribute(CurveFitDisplayTextAttributeName).Value;
            string helpImageUri = curveFitElement.Attribute(CurveFitHelpImageUriAttributeName).Value;

            string id = BuildCurvefitId(categoryId, curveFitElement.Attribute(CurveFitModelIdAttributeName).Value);
            var retCurveFit = new CurveFitOptionComboItem(model, displayText, categoryName, id);
            if (helpImageSize.HasSize)
            {
                retCurveFit.HelpImageWidth = helpImageSize.Width;
                retCurveFit.HelpImageHeight = helpImageSize.Height;
            }
            // When the image uri is empty, the option is returned with no image and no HelpId,
            // because HelpId is read only after the image is set.
            if (string.IsNullOrEmpty(helpImageUri)) return retCurveFit;
            // Unlike the XML file, the image path is not anchored to the assembly folder; only
            // CurveFitData is prefixed to it.
            string fitTempHelpImageFilePath = Path.Combine(CurveFitDataSubFolder, helpImageUri);
            var uri = new Uri(fitTempHelpImageFilePath, UriKind.RelativeOrAbsolute);
            var bitImage = new BitmapImage();
            bitImage.BeginInit();
            bitImage.UriSource = uri;
            bitImage.EndInit();
            // Freezing makes the bitmap read-only, so the cached option can be used from threads
            // other than the one that created it.
            bitImage.Freeze();
            retCurveFit.HelpImage = bitImage;
            var helpIdAttribute = curveFitElement.Attribute(HelpIdAttributeName);
            if (helpIdAttribute != null)
                retCurveFit.HelpId = helpIdAttribute.Value;
            return retCurveFit;
        }

        /// <summary>
        /// Joins the two ids with a comma, for example category "all" and model id "7" give
        /// "all,7".
        /// </summary>
        private static string BuildCurvefitId(string categoryId, string curveFitId)
        {
            return string.Format("{0},{1}", categoryId, curveFitId);
        }

        /// <summary>
        /// Determines whether the curvefit option id is of the specified category.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="category">The category.</param>
        /// <returns></returns>
        private static bool IsIdOfCategory(string id, string category)
        {
            // A plain prefix test using the culture-sensitive StartsWith(string): "all,7" matches
            // "all", and so would any id that begins with "all".
            return id.StartsWith(category);
        }
    }
}
