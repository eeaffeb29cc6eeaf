using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using SoftMaxPro;
using System;

namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    /// <summary>
    /// Saved document.
    /// </summary>
    public class DocumentViewItem 
    {
        /// <summary>
        /// Only the name is set. Guids stay Guid.Empty, Length stays 0 and StatementsSign stays
        /// null.
        /// </summary>
        internal DocumentViewItem(string displayName)
        {
            this.DisplayName = displayName;
        }

        internal DocumentViewItem(item value)
        {
            this.DisplayName = value.name;
            this.User = value.user;
            this.Guid = value.guid;
            this.ParentGuid = value.parentGuid;
            this.Project = value.projectGuid;
            this.Path = value.pathGuid;
            this.Version = value.version;
            // Integer division truncates: 2500 becomes 2 and 999 becomes 0. Zero or negative sizes
            // become 0.
            this.Length = value.sizeData > 0 ? value.sizeData / 1000 : 0;
            // A null lock flag from the store counts as unlocked.
            this.IsLocked = value.locked ?? false;
            this.Status = value.status;
#pragma warning disable CS0618
            // This text is computed once here. Assigning Status later does not refresh
            // StatusTranslated.
            this.StatusTranslated = this.Status.DisplayName();
#pragma warning restore CS0618 

            this.Tags = new TagList(value.tags);
            this.LastChangeData = value.lastChangeData;
            // For example, 3 statements with 2 signed gives "2", the separator resource, then "3".
            this.StatementsSign = GetStatementsAndSigns(value.statements, value.statementsSigned);
            this.StatementsSignProtocol = GetStatementsAndSigns(value.statementsProtocol, value.statementsProtocolSigned);
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="list">The list.</param>
        internal item GetItem(ITagList list = null)
        {
            // Only the fields below are copied back. ParentGuid, Length, LastChangeData, Tags and
            // the statement counts are not carried over. The tag list is whatever is passed as
            // list, not this object's Tags.
            return new item(list)
            {
                name = this.DisplayName,
                user = this.User,
                guid = this.Guid,
                projectGuid = this.Project,
                pathGuid = this.Path,
                version = this.Version,
                locked = this.IsLocked,
                status = this.Status
            };
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the project guid.
        /// </summary>
        public Guid Project { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public DocumentStatus Status { get; set; }

        public string StatusTranslated { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public string User { get; set; }


        /// <summary>
        /// Gets or sets the guid.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether locked.
        /// </summary>
        public bool IsLocked { get; set; }
        
        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        public ITagList Tags { get; set; }


        public bool IsProtocol { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Gets or sets the last change data.
        /// </summary>
        public DateTime LastChangeData { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        public Guid Path { get; set; }

        /// <summary>
        /// Gets or sets the guid of the parent.
        /// </summary>
        public Guid ParentGuid { get; set; }

        /// <summary>
        /// Gets or sets the statements sign.
        /// </summary>
        public string StatementsSign { get; set; }

        /// <summary>
        /// Gets or sets the statements sign protocol.
        /// </summary>
        public string StatementsSignProtocol { get; set; }

        private static string GetStatementsAndSigns(int statements, int signs)
        {
            // With zero statements the result is "-" whatever the sign count. A negative statement
            // count still takes the formatted branch.
            if (statements != 0)
            {
                return $"{signs}{Resources.StatementSignSeperator}{statements}";
            }

            return "-";
        }
    }
}
