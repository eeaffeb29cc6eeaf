/*
 * A base class for one image kept as a file in a temp folder, named from a per-instance GUID plus
 * a subclass suffix. Update stores the captured image info and writes the file. Save rewrites the
 * file from the last info. Delete removes the file and logs any failure instead of throwing. The
 * path is recomputed on each use from the folder's path and the name.
 */
using System.Globalization;
using System.IO;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    internal abstract class SettingsImageBase : ISettingsImage
    {
        protected abstract string ImageNameSuffix { get; }

        protected SettingsImageBase(ITempFolder tempFolder)
        {
            this._tempFolder = tempFolder;
            System.Guid guid;
            // NewGuid() gives a random Guid, so each instance has its own file.
            guid = System.Guid.NewGuid();
            _guid = guid.ToString();
        }

        public void Update(CapturedImageInfo info)
        {
            _info = info;
            var fileName = ImageFilePath;
            PellalinImageSaveUtility.SaveImage(info, fileName);
        }

        public void Save()
        {
            // Before the first Update there is nothing to write, so Save returns without creating
            // a file.
            if (_info == null)
            {
                return;

            }
            var fileName = ImageFilePath;
            PellalinImageSaveUtility.SaveImage(_info, fileName);
        }

        public RowColumnBase WellRowColumn()
        {
            if (_info != null)
            {
                return _info.Well;
            }
            // The well is null until Update has supplied image info.
            return null ;
        }

        public void Delete()
        {
            try
            {
                var fileName = ImageFilePath;
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (System.Exception e)
            {
                // Failures are logged rather than rethrown, so a locked or vanished file does not
                // stop the caller.
                LoggerHelper.Error(e.Message, true);
            }
        
        }
        public string ImageFilePath
        {
            get { return Path.Combine(_tempFolder.Path, ImageName); }
        }

        public string ImageName
        {
            // The invariant culture keeps the file name independent of the user's locale.
            get { return string.Format(CultureInfo.InvariantCulture, StringConstants.Const_TempImageName, _guid, ImageNameSuffix); }
        }
        private readonly ITempFolder _tempFolder;
        private readonly string _guid;
        private CapturedImageInfo _info;
    }
}
