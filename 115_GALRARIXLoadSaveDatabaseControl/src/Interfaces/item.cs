/*
 * Describes one stored document: its identifiers, tags, lock state, signing counters and an
 * untyped data payload. Equality and hashing use only guid, so in sets and lookups two items with
 * the same guid match whatever their other fields hold. The constructors fill tags either with a
 * single software tag or from a list of tag interfaces. IsProtocol reads status and tags to
 * classify the item.
 */
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using System;
using System.Collections.Generic;

using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.Interfaces
{
    public class item
    {
        public item()
        {
            // A parameterless item starts out tagged as software.
            this.tags = new List<tagItem>() { tagItem.Tag_Software }; 
        }
        /// <summary>
        /// item creater from tagList
        /// </summary>
        /// <param name="list"></param>
        public item(ITagList list) : this(list.tags)
        {
        }
        
        
        /// <summary>
        /// item creater from tagList
        /// </summary>
        /// <param name="tagList"></param>
        public item(List<ITagItem> tagList)
        {
            this.tags = new List<tagItem>();
            foreach(var item in tagList)
            {
                // Tags without a name are dropped, and the rest are cast to tagItem.
                if (!string.IsNullOrEmpty(item.name))
                {
                    this.tags.Add(item as tagItem);
                }
            }
        }

        public Guid guid { get; set; }
        public Guid parentGuid { get; set; }
        public string name { get; set; }
        public Guid pathGuid { get; set; }
        public Guid projectGuid { get; set; }
        public DocumentStatus status { get; set; }
        public string version { get; set; }
        public System.Nullable<bool> locked { get; set; }
        public List<tagItem> tags { get; set; }
        public object data { get; set; }
        /// <summary>
        /// File size of the data
        /// </summary>
        public long sizeData { get; set; }
        /// <summary>
        /// User who is working on this item at the moment
        /// </summary>
        public Guid userGuid { get; set; }
        public String user { get; set; }
        /// <summary>
        /// The time when the Data was changed
        /// </summary>
        public DateTime lastChangeData { get; set; }
        public int statements { get; set; }
        public int statementsSigned { get; set; }
        public int statementsProtocol { get; set; }
        public int statementsProtocolSigned { get; set; }


        public override bool Equals(object obj)
        {
            // Null or a non-item object is never equal.
            item item = obj as item;
            if (item == null) return false;

            return this.guid.Equals(item.guid); 
        }

        public override int GetHashCode()
        {
            // Hashes the same field Equals compares, so equal items share a hash code.
            return this.guid.GetHashCode();
        }

        internal string GetNameWithAllGuids()
        {
            // Gives the three Guids in their 36-character hyphenated form followed by the name,
            // all joined by slashes.
            return projectGuid + "/" + pathGuid + "/" + guid + "/" + name;
        }


        public bool IsProtocol()
        {
            // An archived item counts as a protocol whatever its tags. Otherwise the check is
            // whether tags contains Tag_Protocol, using tagItem's Equals, and it needs tags to be
            // non-null.
            if(this.status == DocumentStatus.Archived)
            {
                return true;
            } else
            {
                return this.tags.Contains(tagItem.Tag_Protocol);

            }
        }

    }
}
