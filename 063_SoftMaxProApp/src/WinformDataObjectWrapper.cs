using System;
using System.Windows;

namespace SoftMaxProApp
{
    /// <summary>
    /// Wrapper class for the winform dataobject class.  Used as a partial wrapper around the winform object is used for Winform Drag and Drop support inside of a wpf windows.
    /// </summary>
    internal class WinformDataObjectWrapper : IDataObject
    {
        /// <summary>
        /// The winform object that this wrapper contains.
        /// </summary>
        private readonly System.Windows.Forms.IDataObject _winformDataObject;

        /// <summary>
        /// Constructor initializing this wrapper with the given winform data object.
        /// </summary>
        /// <param name="winformDataObject">The winform data object to wrapper.</param>
        public WinformDataObjectWrapper(System.Windows.Forms.IDataObject winformDataObject)
        {
            if (winformDataObject == null)
            {
                // A wrapper with no inner object would fail on every call, so a null argument is
                // rejected here rather than on first use.
                throw new ArgumentNullException("winformDataObject");
            }
            _winformDataObject = winformDataObject;
        }

        #region Implementation of IDataObject

        /// <summary>
        /// Retrieves the data associated with the specified data format.
        /// </summary>
        /// <returns>
        /// The data associated with a specified format.
        /// </returns>
        /// <param name="format">The format of the data to retrieve. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param>
        public object GetData(string format)
        {
            // Every read is passed straight to the wrapped Windows Forms object, so WPF drop
            // handlers see the same data the Windows Forms source put there.
            return _winformDataObject.GetData(format);
        }

        /// <summary>
        /// Retrieves the data associated with the specified class type format.
        /// </summary>
        /// <returns>
        /// The data associated with the specified format, or null.
        /// </returns>
        /// <param name="format">A <see cref="T:System.Type"/> representing the format to use.</param>
        public object GetData(Type format)
        {
            return _winformDataObject.GetData(format);
        }

        /// <summary>
        /// Retrieves the data associated with a specified format; the conversion setting is not passed on.
        /// </summary>
        /// <returns>
        /// The data associated with a specified format.
        /// </returns>
        /// <param name="format">The format of the data to retrieve. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param><param name="autoConvert">Ignored.</param>
        public object GetData(string format, bool autoConvert)
        {
            // The autoConvert flag is dropped; the Windows Forms object decides for itself whether
            // to convert the data.
            return _winformDataObject.GetData(format);
        }
        
        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified format.
        /// </summary>
        /// <returns>
        /// true if data stored in this instance is associated with, or can be converted to, the specified format; otherwise, false.
        /// </returns>
        /// <param name="format">The format for which to check. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param>
        public bool GetDataPresent(string format)
        {
            return _winformDataObject.GetDataPresent(format);
        }

        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified format.
        /// </summary>
        /// <returns>
        /// true if an instance of the type associated with the specified format is stored in this instance or can be converted to one; otherwise, false.
        /// </returns>
        /// <param name="format">A <see cref="T:System.Type"/> representing the format for which to check.</param>
        public bool GetDataPresent(Type format)
        {
            return _winformDataObject.GetDataPresent(format);
        }

        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified format, using the specified auto convert parameter.
        /// </summary>
        /// <returns>
        /// true if data stored in this instance is associated with, or can be converted to, the specified format; otherwise, false.
        /// </returns>
        /// <param name="format">The format for which to check. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param><param name="autoConvert">true to determine whether the data can be converted to the format specified by format; false to check whether the data is in the format specified by format.</param>
        public bool GetDataPresent(string format, bool autoConvert)
        {
            return _winformDataObject.GetDataPresent(format, autoConvert);
        }

        /// <summary>
        /// Returns a list of all formats that the data stored in this instance is associated with or can be converted to.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.String"/> containing a list of all formats that are supported by the data stored in this instance.
        /// </returns>
        public string[] GetFormats()
        {
            return _winformDataObject.GetFormats();
        }

        /// <summary>
        /// Returns a list of all formats in this instance or, optionally, a list of all formats that the data in this instance can be converted to.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.String"/> containing a list of formats.
        /// </returns>
        /// <param name="autoConvert">true to retrieve all formats that data stored in this instance is associated with or can be converted to; false to retrieve only formats that data stored in this instance is associated with.</param>
        public string[] GetFormats(bool autoConvert)
        {
            return _winformDataObject.GetFormats(autoConvert);
        }

        /// <summary>
        /// Stores the specified data in this instance, using the class type of the data as the format.
        /// </summary>
        /// <param name="data">The data to store.</param><exception cref="T:System.NotSupportedException">Setting data this way is not supported.</exception>
        public void SetData(object data)
        {
            // Storing data without a format is refused; callers must use one of the overloads that
            // name a format.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stores the specified data and its associated format in this instance, using the specified format.
        /// </summary>
        /// <param name="format">The format for the data. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param><param name="data">The data to store.</param>
        public void SetData(string format, object data)
        {
            // Writes go into the wrapped object, so anything stored through this wrapper can also
            // be read from the original Windows Forms data object.
            _winformDataObject.SetData(format, data);
        }

        /// <summary>
        /// Stores the specified data and its associated class type in this instance.
        /// </summary>
        /// <param name="format">The type associated with data.</param><param name="data">The data to store.</param>
        public void SetData(Type format, object data)
        {
            _winformDataObject.SetData(format, data);
        }
        
        /// <summary>
        /// Stores the specified data and its associated format in this instance, using the specified format and automatic conversion setting.
        /// </summary>
        /// <param name="format">The format for the data to store. This parameter can be any value in the <see cref="T:System.Windows.DataFormats"/> class, or any application-defined string.</param><param name="data">The data to store.</param><param name="autoConvert">true to allow the data to be converted to another format; otherwise false.</param>
        public void SetData(string format, object data, bool autoConvert)
        {
            // The Windows Forms overload takes autoConvert before data, so the arguments are
            // passed in a different order from this method's own.
            _winformDataObject.SetData(format, autoConvert, data);
        }

        #endregion
    }
}
