namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 데이터를 읽는 인터페이스이다.
    /// </summary>
    public interface IObjectReader
    {
        /// <summary>
        /// 섹션 리더를 얻는다.
        /// </summary>
        ISectionReader GetSectionReader(string sectionName);

        ISectionReader GetFirstSectionReader();

        /// <summary>
        /// Continues the enumeration begun by GetFirstSectionReader, so call that first to set the
        /// starting point.
        /// </summary>
        ISectionReader GetNextSectionReader();

        /// <summary>
        /// 데이터 읽기 작업을 더이상 진행하지 않을 경우 호출하는 함수이다. 리소스를 반환한다.
        /// </summary>
        int Done();
    }
}
