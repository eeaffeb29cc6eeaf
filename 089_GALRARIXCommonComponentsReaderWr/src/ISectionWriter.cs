using System.Collections.Generic;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 섹션을 쓰기위한 인터페이스이다.
    /// </summary>
    public interface ISectionWriter
    {
        #region 값 쓰기 함수.

        int WriteByte(string description, byte value);

        /// <summary>
        /// 문자열 파라메터에는 처음에 문자열 정보를 써주기 때문에 문자열의 끝에
        /// null 종료 기호를 두지 않는다.
        /// </summary>
        int WriteString(string description, string value);

        int WriteInt(string description, int nValue);

        int WriteInt64(string description, long nValue);

        int WriteDouble(string description, double nValue);

        int WriteSingle(string description, float fValue);

        /// <summary>
        /// 섹션을 쓸떼 runtime 에서만 필요한 정보를 지운다. - ex. SectionWriter 의 start, end 위치에 대한 정보.
        /// </summary>
        bool RemoveRuntimeInfo { get; set; }

        /// <summary>
        /// Stream writer 를 반환한다.
        /// 데이터가 모두 저장된 후 Done() 함수가 호출되면 IStreamWriter 또한 사용할 수 없게된다.
        /// (데이터가 저장된 파일이 닫혔다.)
        /// </summary>
        IStreamWriter GetStreamWriter(string description);

        /// <summary>
        /// Nested sections share the parent's writer and file, so the child's Done can close the
        /// shared stream as described on Done below.
        /// </summary>
        ISectionWriter GetSectionWriter(SectionObject section);

        IWriter GetWriter();
        /// <summary>
        /// Swapping the writer redirects every later write of this section; the ref parameter lets
        /// the caller's reference be the one kept.
        /// </summary>
        void SetWriter(ref IWriter writer);

        /// <summary>
        /// 데이터를 모두 써준 후 호출하는 함수이다. 리소스를 반환한다.
        /// 
        /// 만약 GetSectionWriter 로 얻어낸 SectionWriter 이라면 함수를 호출하지 않을 필요가 있다.
        /// 
        /// Temporary에서 사용할 경우 SectionWriter 는 ObjectWriter 내 Write() 함수를 
        /// 내부적으로 이용하는 하는 것을 볼 수 있으므로 Done 을 호출할 경우 , stream이 실제로 닫히는 것을 알 수 있다. 
        /// 
        /// SectionWriter 들은 모두 하나의 Stream 화일을 사용하고 독립적으로 존재 할 수 있지만, 
        /// 그들중 하나가 Final SectionWriter (실제로 객체들(내용)을 기록하는 Section) 을 사용하고 있기 때문에
        /// 함수호출은 실제로 stream을 닫는 처리를 더해준다. 그래서 Temporary 등에서는 SectionWriter 의 Done 함수를
        /// 함부러 실행하면 Final SectionWriter 이 닫히는 문제가 있을 수 있다.
        /// </summary>
        int Done();

        /// <summary>
        /// Writes the sequence as one stream element under the given description, in enumeration
        /// order.
        /// </summary>
        void WriteStream<T>(string description, IEnumerable<T> strings);

        int WriteShort(string description, short nValue);

        int WriteUShort(string description, ushort nValue);

        int WriteUInt(string description, uint value);

        #endregion
    }
}
