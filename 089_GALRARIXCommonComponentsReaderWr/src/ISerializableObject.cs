using System;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 직렬화 모듈에 제안했던 Serialize, Deserialize 를 사용하기 위하여 만들어졌다.
    /// </summary>
    public interface ISerializableObject
    {
        /// <summary>
        /// 값을 기록하기 위해 모든 멤버변수를 sectionWriter 에 기록한다.
        /// </summary>
        void Serialize(ISectionWriter sectionWriter);

        /// <summary>
        /// 클래스 내부에 있는 멤버변수를 채운다.
        /// </summary>
        bool Deserialize(ISectionReader sectionReader);

        /// <summary>
        /// 클래스의 버전을 반환한다.
        /// </summary>
        int Version { get; }
    }
}
