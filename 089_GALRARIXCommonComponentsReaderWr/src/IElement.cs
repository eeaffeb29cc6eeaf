using System;

namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 값의 원소를 정의한다.
    /// </summary>
    public interface IElement
    {
        #region 프로퍼티.

        /// <summary>
        /// 원소의 이름.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 원소의 타입.
        /// </summary>
        DataTypes Type { get; set; }

        /// <summary>
        /// 원소의 포지션.
        /// </summary>
        long Position { get; set; }

        #endregion
        
        #region 읽기 함수.

        /// <summary>
        /// 배정밀도 부동 소수점 형식. 8byte.
        /// </summary>
        double ReadDouble();

        /// <summary>
        /// 단정밀도 부동 소수점 형식. 4byte.
        /// </summary>
        float ReadSingle();

        /// <summary>
        /// 32비트 정수. 4byte.
        /// </summary>
        int ReadInt();

        /// <summary>
        /// 64비트 정수. 8byte.
        /// </summary>
        long ReadInt64();

        /// <summary>
        /// 8비트 바이트. 1byte.
        /// </summary>
        byte ReadByte();

        /// <summary>
        /// 문자열. 널종료 문자열.
        /// </summary>
        string ReadString();

        /// <summary>
        /// Stream.
        /// </summary>
        IStreamReader ReadStream();

        /// <summary>
        /// Section.
        /// </summary>
        ISectionReader ReadSection();

        /// <summary>
        /// 16비트 정수.
        /// </summary>
        short ReadShort();

        /// <summary>
        /// 32비트 부호없는 정수.
        /// </summary>
        uint ReadUInt();

        /// <summary>
        /// 16비트 부호없는 정수.
        /// </summary>
        ushort ReadUShort();

        #endregion
    }
}
