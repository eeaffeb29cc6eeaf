namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 섹션을 읽는 인터페이스이다
    /// </summary>
    public interface ISectionReader
    {
        SectionObject GetSectionObject();

        /// <summary>
        /// Searches by name from StartPosition; EndPosition reports where the search stopped, so it
        /// can feed the next lookup.
        /// </summary>
        IElement GetElement(string elementName, long StartPosition, out long EndPosition);

        /// <summary>
        /// Skips past the remaining elements, leaving the position after this section.
        /// </summary>
        long SeekToEnd();

        /// <summary>
        /// 순차적으로 next element 을 하나 가져 온다.
        /// </summary>
        IElement GetNext();

        IElement GetFirst();
    }
}
