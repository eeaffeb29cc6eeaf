/*
 * Compares two objects by reflection, property by property, recursing into nested class instances
 * and walking enumerables element by element in order. CompareModels and GetModelsDifferences both
 * take the property list from the second argument's runtime type. Both read each property from the
 * two objects and hand the pair to CompareProperties, which chooses between value equality,
 * collection comparison and recursion. CompareModels stops at the first mismatch, while
 * GetModelsDifferences collects one line per mismatching property. CollectionContainsProperModel
 * first finds a candidate with a caller predicate and then runs the deep comparison on it.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace DalsaDex.Common.Helpers
{
    public static class CompareObjectsHelper
    {
        public static bool CollectionContainsProperModel<TModel>(
			IEnumerable<TModel> source, TModel etalonModel, Func<TModel, TModel, bool> searchPredicate)
        {
            // Only the first element matching the predicate is compared; if it differs, later
            // matching elements are not tried and the result is false.
            var model = source.FirstOrDefault(t => searchPredicate(t, etalonModel));
            return model != null && CompareModels(model, etalonModel);
        }
        
        public static bool CompareModels<TModel>(TModel model1, TModel model2)
        {
            if (model1 == null)
                throw new ArgumentNullException(nameof(model1));
            if (model2 == null)
                throw new ArgumentNullException(nameof(model2));

            // Properties come from model2's runtime type, so if model1 is of a type that lacks one
            // of them, GetValue throws rather than the method returning false.
            var typeProperties = model2.GetType().GetProperties();

            foreach (var typeProperty in typeProperties)
            {
                var modelProperty1 = typeProperty.GetValue(model1);
                var modelProperty2 = typeProperty.GetValue(model2);

                if (!CompareProperties(modelProperty1, modelProperty2))
                {
                    return false;
                }
            }

	        return true;
        }

        private static bool CompareProperties<TProperty>(TProperty property1, TProperty property2)
        {
            // Exactly one side null means unequal; both null fall through to the next check and
            // count as equal.
            if ((property1 == null && property2 != null) || (property2 == null && property1 != null))
            {
                return false;
            }

            if (property1 == null)
            {
                return true;
            }

            var type = property1.GetType();
            // Value types and strings use object.Equals, so boxed primitives and structs apply
            // their own equality; e.g. two boxed ints holding 3 are equal.
            if (!type.IsClass || type == typeof(string))
            {
                return Equals(property1, property2);
            }

            // Strings were handled above, so any other IEnumerable class, such as a list, array or
            // dictionary, is compared element by element rather than by its properties.
            var collection1 = property1 as IEnumerable;
            var collection2 = property2 as IEnumerable;

            if (collection1 != null)
            {
                return CompareCollections(collection1, collection2);
            }

            // Any remaining class instance is compared by recursing over its public properties.
            return CompareModels(property1, property2);
        }

        private static bool CompareCollections(IEnumerable collection1, IEnumerable collection2)
        {
            var enumerator1 = collection1.GetEnumerator();
            var enumerator2 = collection2.GetEnumerator();

            // Walks both sequences in lockstep and is order-sensitive: the result is false if the
            // second runs out first or any pair differs. The final MoveNext makes a longer second
            // sequence unequal too, e.g. [1,2] against [1,2,3] fails only at that last check.
            while (enumerator1.MoveNext())
            {
                if (!enumerator2.MoveNext() || !CompareProperties(enumerator1.Current, enumerator2.Current)) return false;
            }

            return !enumerator2.MoveNext();
        }

        public static string GetModelsDifferences<TModel>(TModel model1, TModel model2)
        {
            var result = string.Empty;
            if (model1 == null)
                throw new ArgumentNullException(nameof(model1));
            if (model2 == null)
                throw new ArgumentNullException(nameof(model2));

            var typeProperties = model2.GetType().GetProperties();

            foreach (var typeProperty in typeProperties)
            {
                var modelProperty1 = typeProperty.GetValue(model1);
                var modelProperty2 = typeProperty.GetValue(model2);

                if (!CompareProperties(modelProperty1, modelProperty2))
                {
                    // Each mismatch appends one line built from the values' ToString output, so
                    // nested models and collections print as their type names unless they override
                    // it. An empty result means no property differed.
                    result += $"property = {typeProperty.Name} value1 = {modelProperty1}, value2 = {modelProperty2} \n";
                }
            }

            return result;
        }
    }
}
