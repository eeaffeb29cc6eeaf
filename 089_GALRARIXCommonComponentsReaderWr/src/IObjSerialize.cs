namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 직렬화/비직렬화가 가능한 객체들이 구현해야 하는 인터페이스 
    /// </summary>
    public interface IObjSerialize
    {
        /// <summary>
        /// 객체를 writer로 저장한다.
        /// </summary>
        bool SaveObject(IObjectWriter writer);

        /// <summary>
        /// 객체를 reader에서 로드한다.
        /// </summary>
        bool LoadObject(IObjectReader reader);
    }
}
