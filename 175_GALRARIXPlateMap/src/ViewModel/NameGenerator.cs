namespace GALRARIX.PlateMap.ViewModel
{
    using GALRARIX.PlateMap.Properties;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Special class to generate unique name, for object that have a 'Name' property and implement IEnumerable interface.
    /// This class will generate a unique name, based on the name property of the collection items.
    /// </summary>
    public static class NameGenerator
    {
        /// <summary>
        /// The maximum charaters
        /// </summary>
        private const int maximumCharacters = 32;

        /// <summary>
        /// The default start name
        /// </summary>
        private static string defaultStartingName = Resources.DefaultStartingName;

        /// <summary>
        /// Guards the shared defaultStartingName, which each GetNextName call overwrites before
        /// splitting names.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Determines whether [is space present] [the specified name].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if [is space present] [the specified name]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsSpacePresent(string name)
        {
            return name.Contains(" ");
        }

        /// <summary>
        /// Gets the name part.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>name part</returns>
        private static string GetNamePart(string name)
        {
            // The prefix is assumed to be the first defaultStartingName.Length characters. A name
            // containing a space is never split.
            if (name.Length < defaultStartingName.Count())
            {
                return name;
            }
            else
            {
                if (IsSpacePresent(name))
                {
                    return name;
                }
                else
                {
                    return name.Substring(0, defaultStartingName.Count());
                }
            }
        }

        /// <summary>
        /// Gets the number part.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>number part</returns>
        private static string GetNumberPart(string name)
        {
            int defaultNameLength = defaultStartingName.Count();
            // The suffix is everything after the prefix length. A name with a space yields an
            // empty suffix.
            if (name.Count() > defaultNameLength)
            {
                if (IsSpacePresent(name))
                {
                    return string.Empty;
                }

                // 4: Count character of the number part
                int sizeNumberPart = name.Count() - defaultNameLength;
                return name.Substring(defaultNameLength, sizeNumberPart);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Splits the name number pair.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>splitted name</returns>
        private static string[] SplitNameNumberPair(string name)
        {
            return new string[] { GetNamePart(name), GetNumberPart(name) };
        }

        /// <summary>
        /// Nexts the number for assignment.
        /// </summary>
        /// <param name="numbers">The numbers.</param>
        /// <returns>number for assignment</returns>
        private static int NextNumberForAssignment(string[] numbers)
        {
            // Always return 1 when numbers is an empty array
            var numberForAssingment = 0;
            // Finds the smallest unused number from 1 to count. Example: with {"01","03"} the
            // result is 2; with {"01","02"} it is 3. An empty array gives 1.
            for (int i = 1; i < numbers.Count() + 1; i++)
            {
                numberForAssingment = i;
                bool found = false;
                foreach (string number in numbers)
                {
                    // int.Parse is safe here because BuildNumberArrayFromExistingNames admits only
                    // strings that parse as integers.
                    if (int.Parse(number) == numberForAssingment)
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    return numberForAssingment;
                }
            }

            // If all numbers are taken return the next one
            return numberForAssingment = numberForAssingment + 1;
        }

        /// <summary>
        /// Determines whether [is two digit number less than10] [the specified number].
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>
        ///   <c>true</c> if [is two digit number less than10] [the specified number]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsTwoDigitNumberLessThan10(string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                // True only for "01" through "09". A single digit such as "5" is rejected here.
                if ((number.Count() != 1) && (number.Count() < 3))
                {
                    int tempInt;
                    if (int.TryParse(number, out tempInt))
                    {
                        if ((tempInt > 0) && (tempInt <= 9))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Build number array from existing names.
        /// Because there are two algorithms to generate names, this method will filter numbers and return an string array with numbers that comply 
        /// with either algorithm.
        /// </summary>
        /// <typeparam name="T">type of the named object</typeparam>
        /// <param name="namedObjects">The named objects.</param>
        /// <returns>array of numbers</returns>
        private static string[] BuildNumberArrayFromExistingNames<T>(IEnumerable<T> namedObjects)
        {
            List<string> numbers = new List<string>();
            int tmpNumber;

            foreach (T namedObject in namedObjects)
            {
                string[] splitedName = SplitNameNumberPair(GetNamedObjectName(namedObject));

                if (!string.IsNullOrEmpty(splitedName[1]))
                {
                    if (int.TryParse(splitedName[1], out tmpNumber))
                    {
                        // Keeps "01"–"09" and any suffix of two or more characters with no leading
                        // zero, such as "12". Single digits and padded forms like "007" are
                        // excluded, so they do not block a number.
                        if (IsTwoDigitNumberLessThan10(splitedName[1]))
                        {
                            numbers.Add(splitedName[1]);
                        }
                        else if ((splitedName[1] != null) && (splitedName[1].Count() >= 2))
                        {
                            if (splitedName[1].Count() == tmpNumber.ToString(CultureInfo.CurrentCulture).Count())
                            {
                                numbers.Add(splitedName[1]);
                            }
                        }
                    }
                }
            }

            return numbers.ToArray();
        }

        /// <summary>
        /// Gets the name of the named object.
        /// </summary>
        /// <param name="namedObject">The named object.</param>
        /// <returns>name</returns>
        /// <exception cref="GALRARIX.PlateMap.ViewModel.NameGeneratorException">Name Not found exception</exception>
        private static string GetNamedObjectName(object namedObject)
        {
            PropertyInfo nameProperty = namedObject.GetType().GetProperty("Name");
            string name = null;

            if (nameProperty != null && nameProperty.PropertyType == typeof(string))
            {
                name = nameProperty.GetValue(namedObject, null) as string;
            }
            else
            {
                throw new NameGeneratorException(Resources.NamePropertyMissing);
            }

            return name;
        }

        /// <summary>
        /// Gets the next name.
        /// </summary>
        /// <typeparam name="T">Generic type parameter</typeparam>
        /// <param name="namedObjectCollection">The named object collection.</param>
        /// <param name="defaultName">The default name.</param>
        /// <returns>next name</returns>
        public static string GetNextName<T>(IEnumerable<T> namedObjectCollection, string defaultName)
        {
            lock (lockObject)
            {
                // The prefix is stored in the static field before splitting, because GetNamePart
                // and GetNumberPart read it.
                defaultStartingName = defaultName;
                string[] numbers = BuildNumberArrayFromExistingNames(namedObjectCollection);            

                int numberForAssignment = NextNumberForAssignment(numbers);

                // No "0" instead of "00" needed since it is 2 character long
                if (numberForAssignment <= 9)
                {
                    // Numbers 1–9 are zero-padded to two digits. Example: prefix "Group" with
                    // number 3 gives "Group03", while 12 gives "Group12".
                    return defaultName + "0" + numberForAssignment;
                }
                else
                {
                    return defaultName + numberForAssignment;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified name exists.
        /// </summary>
        /// <typeparam name="T">Generic type parameter</typeparam>
        /// <param name="name">The name.</param>
        /// <param name="namedObjectCollection">The named object collection.</param>
        /// <returns>name exists</returns>
        public static bool IsNameExists<T>(string name, IEnumerable<T> namedObjectCollection)
        {
            lock (lockObject)
            {
                foreach (T namedObject in namedObjectCollection)
                {
                    // Exact, case-sensitive comparison. A collection item with a null Name throws
                    // here.
                    if (GetNamedObjectName(namedObject).Equals(name))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
