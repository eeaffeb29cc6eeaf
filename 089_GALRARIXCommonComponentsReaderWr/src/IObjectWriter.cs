namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// write 를 위한 인터페이스이다.
    /// </summary>
    public interface IObjectWriter
    {
        ISectionWriter GetSectionWriter(SectionObject section);

        /// <summary>
        /// 값 쓰기 작업을 더이상 진행하지 않을 경우 호출하는 함수이다. 리소스를 반환한다.
        /// </summary>
        int Done();

        /// <summary>
        /// Writes buffered data out without releasing the file, unlike Done.
        /// </summary>
        int Flush();

        string FilePath();

        IWriter GetWriter();
        /// <summary>
        /// Replaces the low-level writer that sections write through; passed by ref so the caller's
        /// reference is the one stored.
        /// </summary>
        void SetWriter(ref IWriter writer);
    }
}
