/*
 * Turns the overloads of a named operator into rows of display tokens for a parameter hint: an
 * opening parenthesis, a readable type name per parameter separated by commas, and a closing
 * parenthesis. Refresh asks the source set by SetReferable for operator info; without one, or when
 * the token has no overloads, it publishes an empty list. Parameter type codes are mapped to text
 * through ValueKind.
 */
using DocumentModelWrapper;
using System.Collections.ObjectModel;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    /// <summary>
    /// Parameter type codes are cast to this enum, so member order sets each value: kNoKind is 0
    /// and kPlotKind is 16.
    /// </summary>
    public enum ValueKind
    {
        kNoKind,
        kNumOrList,
        kNumArrayOrList,
        kNumKind,
        kNumArrayKind,
        kNumArrayListKind,
        kStrOrList,
        kStrArrayOrList,
        kStrKind,
        kStrArrayKind,
        kStrArrayListKind,
        kBoolOrList,
        kBoolArrayOrList,
        kBoolKind,
        kBoolArrayKind,
        kBoolArrayListKind,
        kPlotKind,
        // Names the view controller (040) uses.
        Other = 1000,
        /// <summary>
        /// Unitless and Independent follow Other as 1001 and 1002; GetTypeName has no case for
        /// these three, so they show as undefined.
        /// </summary>
        Unitless,
        Independent
    };

    /// <summary>
    /// One display token: a parenthesis, a comma or a parameter type name.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
    }

    public class ParameterListViewModel : BaseViewModel
    {
        /// <summary>
        /// Replaced with a new collection on every Refresh rather than cleared, so the Overloads
        /// change notice announces a new instance.
        /// </summary>
        private Collection<ParameterCollection> mCurrentOpOverloads;
        private IReferable mReferable;

        public Collection<ParameterCollection> Overloads
        {
            get
            {
                return mCurrentOpOverloads;
            }
        }

        public bool HasOverloads
        {
            get { return (mCurrentOpOverloads != null && mCurrentOpOverloads.Count > 0); }
        }

        public void Refresh(string token)
        {
            mCurrentOpOverloads = new Collection<ParameterCollection>();

            if (mReferable != null)
            {
                Collection<OperatorInfo> overloads = mReferable.GetOperatorInfo(token);
                if (overloads != null && overloads.Count > 0)
                {
                    foreach (OperatorInfo opInfo in overloads)
                    {
                        ParameterCollection displayParameterCollection = new ParameterCollection();
                        //add LHS paren
                        displayParameterCollection.Add(new Parameter() { Name = "(" });
                        // Walks from the highest index down, so with two parameters the row reads
                        // '(', type of paramType2, ',', type of paramType1, ')'; zero parameters
                        // give just '(' and ')'.
                        for (int paramIndex = opInfo.numParams - 1; paramIndex >= 0; paramIndex--)
                        {
                            string paramTypeName = GetParamTypeName(opInfo, paramIndex);
                            displayParameterCollection.Add(new Parameter() { Name = paramTypeName });
                            //add commas for each arg, except the last one
                            if (paramIndex > 0)
                            {
                                displayParameterCollection.Add(new Parameter() { Name = "," });
                            }
                        }
                        //add RHS paren
                        displayParameterCollection.Add(new Parameter() { Name = ")" });
                        mCurrentOpOverloads.Add(displayParameterCollection);
                    }
                }
            }
            OnPropertyChanged("Overloads");
        }

        private static string GetParamTypeName(OperatorInfo operatorInfo, int paramIndex)
        {
            // Only indices 0 to 3 have type fields; a higher numParams yields the placeholder text
            // for those slots.
            switch (paramIndex)
            {
                case 0:
                    return GetTypeName((ValueKind)operatorInfo.paramType1);
                case 1:
                    return GetTypeName((ValueKind)operatorInfo.paramType2);
                case 2:
                    return GetTypeName((ValueKind)operatorInfo.paramType3);
                case 3:
                    return GetTypeName((ValueKind)operatorInfo.paramType4);
                default:
                    return "invalid parameter index";
            }
        }
        
        private static string GetTypeName(ValueKind valueKind)
        {
            // The cast is not range-checked, so any code without a case here, including Other,
            // Unitless and Independent, falls to 'undefined'.
            switch (valueKind)
            {
                case ValueKind.kNoKind:
                    return "error retrieving parameter type";
                case ValueKind.kNumKind:
                    return "number";
                case ValueKind.kNumOrList:
                    return "number or number list";
                case ValueKind.kNumArrayOrList:
                    return "number list";
                case ValueKind.kNumArrayKind:
                    return "number list";
                case ValueKind.kNumArrayListKind:
                    return "list of number lists";
                case ValueKind.kStrOrList:
                    return "string or string list";
                case ValueKind.kStrArrayOrList:
                    return "string list";
                case ValueKind.kStrKind:
                    return "string";
                case ValueKind.kStrArrayKind:
                    return "string list";
                case ValueKind.kStrArrayListKind:
                    return "list of string lists";
                case ValueKind.kBoolOrList:
                    return "boolean or boolean list";
                case ValueKind.kBoolArrayOrList:
                    return "boolean list";
                case ValueKind.kBoolKind:
                    return "boolean";
                case ValueKind.kBoolArrayKind:
                    return "boolean list";
                case ValueKind.kBoolArrayListKind:
                    return "list of boolean lists";
                case ValueKind.kPlotKind:
                    return "plot name";
                default:
                    return "undefined";

            }
        }
        public void SetReferable(IReferable referable){
            mReferable = referable;
        }
    }
}
