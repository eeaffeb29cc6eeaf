/*
 * Describes an operator by its name, its OperatorType and a visibility flag; each member is a
 * plain read-write property over a private field.
 */
using System;
using System.Runtime.InteropServices;

namespace DocumentModelWrapper
{
    public class SMPOperator
    {
        public string opName
        {
            get { return m_opName; }
            set { m_opName = value; }
        }

        public OperatorType opType
        {
            get { return m_opType; }
            set { m_opType = value; }
        }

        /// <summary>
        /// The U1 marshaling attributes make this flag cross native boundaries as a single byte.
        /// </summary>
        public Boolean IsVisible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_isVisible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_isVisible = value;
            }
        }

        public SMPOperator(string name, OperatorType type, [MarshalAs(UnmanagedType.U1)] Boolean isVisible)
        {
            m_opName = name;
            m_opType = type;
            m_isVisible = isVisible;
        }

        public SMPOperator(string name, OperatorType type)
        {
            m_opName = name;
            m_opType = type;
            // Without an explicit flag, the operator is visible.
            m_isVisible = true;
        }

        string m_opName;
        OperatorType m_opType;
        Boolean m_isVisible;
    }
}
