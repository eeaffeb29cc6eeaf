using System;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 일부분을 저장하는 단위.
    /// 예 - 사람정보, 날짜 정보 
    /// </summary>
    public class SectionObject
    {
        /// <summary>
        /// 섹션의 이름.
        /// </summary>
        public string SectionName { get; set; }

        /// <summary>
        /// 섹션의 버전.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 섹션의 크기.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// The parameterless constructor gives an empty section name rather than null, so
        /// SectionName is never null after construction.
        /// </summary>
        public SectionObject() : this("") { }

        public SectionObject(string Name)
        {
            SectionName = Name;
            Version = 0;
            Length = 0;
        }
    }
}
