namespace GALRARIX.CommonComponents.ReaderWriter
{
    /// <summary>
    /// 값의 원소들을 정의한 것이다.
    /// Element 는 Name, Position 프로퍼티를 가지고있고, 그것을 조회하기 위해서는 
    /// 자신의 Data type 을 별도로 기억하고 있어야한다. 그래서 그것을 DataType 열거형을 이용하여 표현하였다.
    /// </summary>
    public enum DataTypes
    {
        /// <summary>
        /// 0 - 알 수 없음.
        /// </summary>
        TypeUnderfined,

        /// <summary>
        /// 1024 - 문자열.
        /// </summary>
        TypeString = 1024,

        /// <summary>
        /// 2048 - 배정밀도 부동 소수점.
        /// </summary>
        TypeDouble = 2048,

        /// <summary>
        /// 3072 - 32bit 정수.
        /// </summary>
        TypeInt = 3072,

        /// <summary>
        /// 4096 - stream.
        /// </summary>
        TypeStream =4096,

        /// <summary>
        /// 5120 - section.
        /// </summary>
        TypeSection=5120,

        /// <summary>
        /// 6144 - 64bit 정수.
        /// </summary>
        TypeInt64 =6144,

        /// <summary>
        /// 7168 - 단정밀도 부동 소수점.
        /// </summary>
        TypeSingle = 7168,

        /// <summary>
        /// 8192 - 8비트 바이트
        /// </summary>
        TypeByte = 8192,

        /// <summary>
        /// 9216 - 16bit 정수.
        /// </summary>
        TypeShort = 9216,

        /// <summary>
        /// 10240 - 16bit 부호없는 정수.
        /// </summary>
        TypeUShort =10240,

        /// <summary>
        /// 11264 - 32bit 부호없는 정수.
        /// </summary>
        TypeUInt=11264,
    }
}
