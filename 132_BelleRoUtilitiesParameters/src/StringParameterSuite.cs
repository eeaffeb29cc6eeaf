namespace BelleRo.Utilities.Parameters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A collection container for string parameters, accessible by id.
    /// Each string suite is typed so as to allow UIs to easily see which suite they need
    /// to attach themselves to, and also helps with debugging.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class StringParameterSuite : ParameterSuite, IEnumerable<ValueParameter<string>>
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameterSuite"/> class.
        /// </summary>
        public StringParameterSuite()
        {
            // Every constructor sets this to true, so new suites start visible.
            UiIsVisible = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameterSuite" /> class.
        /// </summary>
        /// <param name="id">ID GUID for this suite, in string format.</param>
        public StringParameterSuite(string id)
            : base(id)
        {
            UiIsVisible = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringParameterSuite" /> class.
        /// </summary>
        /// <param name="id">ID string for this suite.</param>
        /// <param name="displayName">Display name for this suite.</param>
        public StringParameterSuite(string id, string displayName)
            : base(id, displayName)
        {
            UiIsVisible = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the parameters contained within this suite are visible in the UI.
        /// </summary>
        public bool UiIsVisible { get; set; }

        #endregion

        #region Indexer

        /// <summary>
        /// Gets an item within this parameter suite, by ID.
        /// </summary>
        /// <param name="id">Item ID string.</param>
        /// <returns>Item from this suite, the id parameter is null or if the item ID is not found.</returns>
        /// <exception cref="ArgumentNullException">Parameter ID cannot be null.</exception>
        public new ValueParameter<String> this[string id]
        {
            // A parameter that exists but is not a string value parameter gives null, the same
            // result as an ID that is not found.
            get { return base[id] as ValueParameter<String>; }
        }

        /// <summary>
        /// Gets an item within this parameter suite, by index.
        /// The index is zero-based.
        /// Equivalent to the property <see cref="ParameterSuite.ParameterCollection" />[index], but cast to the specific
        /// return type for a StringParameterSuite item.
        /// </summary>
        /// <param name="index">Parameter index within suite.</param>
        /// <returns>Parameter at the given index..</returns>
        public new ValueParameter<string> this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    // An index out of range returns null instead of throwing, unlike the base
                    // ParameterCollection.
                    return default(ValueParameter<String>);
                }

                return ParameterCollection[index] as ValueParameter<String>;
            }
        }

        #endregion

        #region TryGetValue Method

        /// <summary>
        /// Attempts to retrieve an item in the parameter suite by parameter ID.
        /// </summary>
        /// <param name="id">Item ID string.</param>
        /// <param name="value">Result of the retrieval, if successful.</param>
        /// <returns>True if the item is found within this suite.</returns>
        /// <exception cref="ArgumentNullException">Parameter ID cannot be null.</exception>
        /// <exception cref="InvalidOperationException">Attempt to get a parameter item by index and the parameter at
        /// this index is not of type T.</exception>
        public new bool TryGetValue(string id, out ValueParameter<string> value)
        {
            IParameterBase tempValue;
            var retVal = base.TryGetValue(id, out tempValue);
            // The return value comes from the base lookup, so it can be true while value is null
            // when the item is not a string value parameter.
            value = tempValue as ValueParameter<string>;
            return retVal;
        }

        #endregion

        #region IEnumerable Implementation

        /// <summary>
        /// gets an enumerator for this container.
        /// At the moment, this simply delegates to the parameter collection.
        /// </summary>
        /// <returns>Enumerator for this container.</returns>
        public new IEnumerator<ValueParameter<String>> GetEnumerator()
        {
            // Wraps the suite's enumerator and casts each item on access; items of other types
            // come out as null rather than being skipped.
            return new StringParameterCollectionEnumerator(this);
        }

        /// <summary>
        /// Enumerator for a StringParameterSuite object.
        /// </summary>
        private class StringParameterCollectionEnumerator : IEnumerator<ValueParameter<string>>
        {
            private readonly IEnumerator<IParameterBase> _innerEnumerator;
            private bool _alreadyDisposed;

            internal StringParameterCollectionEnumerator(StringParameterSuite parent)
            {
                _innerEnumerator = parent.ParameterCollection.GetEnumerator();
            }

            #region IEnumerator Implementation

            /// <summary>
            /// Gets the item at the current spot in enumeration.
            /// </summary>
            public ValueParameter<String> Current
            {
                // The as cast gives null for items of other types, while the non-generic Current
                // below returns the object itself.
                get { return _innerEnumerator.Current as ValueParameter<String>; }
            }

            /// <summary>
            /// Disposes of this enumerator.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Clean-up routine for this object.
            /// </summary>
            /// <param name="isDisposing">True if this
            /// is an explicit dispose call.</param>
            protected virtual void Dispose(bool isDisposing)
            {
                // Dispose may be called more than once; only the first call disposes the inner
                // enumerator.
                if (_alreadyDisposed)
                {
                    return;
                }

                if (isDisposing)
                {
                    // Clean up managed, IDisposable resources, if any.
                    if (null != _innerEnumerator)
                    {
                        _innerEnumerator.Dispose();
                    }
                }

                _alreadyDisposed = true;
            }

            /// <summary>
            /// Gets the item at the current spot in enumeration.
            /// </summary>
            object IEnumerator.Current
            {
                get { return _innerEnumerator.Current; }
            }

            /// <summary>
            /// Moves to the next spot in enumeration and gets the element there.
            /// </summary>
            /// <returns>True if the new spot has an item or false if the enumeration is finished.</returns>
            public bool MoveNext()
            {
                return _innerEnumerator.MoveNext();
            }

            /// <summary>
            /// Moves enumeration back to the beginning of the collection.
            /// </summary>
            public void Reset()
            {
                _innerEnumerator.Reset();
            }
            #endregion
        }

        #endregion
    }
}
