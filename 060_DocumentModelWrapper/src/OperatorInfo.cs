/*
 * Holds a parameter count and up to four integer parameter type codes, all starting at zero.
 */
namespace DocumentModelWrapper
{
    public class OperatorInfo
    {
        public OperatorInfo()
        {
            numParams = 0;
            paramType1 = 0;
            paramType2 = 0;
            paramType3 = 0;
            paramType4 = 0;
        }

        public int numParams;
        public int paramType1;
        public int paramType2;
        public int paramType3;
        public int paramType4;
    }
}
