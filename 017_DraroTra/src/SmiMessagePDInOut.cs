/*
 * A combined process input and output message. After the header come the pqi byte, the
 * output-enable byte, the input length and input data, then the output length and output data. So
 * the offset of the output part depends on the input length. Inputs and Outputs build new wrapper
 * objects on each read, taking validity from bit 7 of pqi and bit 0 of oe.
 */
using System;
using SolvoTra.ControlTool.SDK.Types;

namespace DraroTra
{
    public class SmiMessagePDInOut : SmiMessage
    {
        private readonly byte m_pqi;
        private readonly byte m_oe;
        private readonly byte m_dataInLength;
        private readonly byte m_dataOutLength;
        private readonly byte[] m_processDataIn;
        private readonly byte[] m_processDataOut;

        public ProcessDataInput_t Inputs
        {
            get { return GetInputs(); }
        }

        public ProcessData_t Outputs
        {
            get { return GetOutputs(); }
        }

        public bool InDataValid
        {
            get { return ((m_pqi & 0x80) != 0); }
        }

        public bool OutDataValid
        {
            get { return ((m_oe & 0x01) != 0); }
        }

        public SmiMessagePDInOut(byte[] data)
            : base(data)
        {
            int pos = 8;
            m_pqi = data[pos];
            pos++;
            m_oe = data[pos];
            pos++;
            m_dataInLength = data[pos];
            pos++;

            m_processDataIn = new byte[m_dataInLength];
            Array.Copy(data, pos, m_processDataIn, 0, m_dataInLength);
            // Example: an input length of 2 puts the input data at bytes 11-12, the output length
            // at 13 and the output data from 14. With 1 output byte the payload is 1 + 1 + 1 + 2 +
            // 1 + 1 = 7 bytes.
            pos += m_dataInLength;

            m_dataOutLength = data[pos];
            pos++;

            m_processDataOut = new byte[m_dataOutLength];
            Array.Copy(data, pos, m_processDataOut, 0, m_dataOutLength);
        }

        public override byte[] GetBytes()
        {
            // Fields are written in the same order as they are parsed. The array sized from the
            // parsed length field must cover both data lengths plus 4 bytes.
            byte[] result = GetHeaderBytes();

            int pos = 8;
            result[pos] = m_pqi;
            pos++;
            result[pos] = m_oe;
            pos++;
            result[pos] = m_dataInLength;
            pos++;

            Array.Copy(m_processDataIn, 0, result, pos, m_dataInLength);
            pos += m_dataInLength;

            result[pos] = m_dataOutLength;
            pos++;

            Array.Copy(m_processDataOut, 0, result, pos, m_dataOutLength);

            return result;
        }

        private ProcessDataInput_t GetInputs()
        {
            return new ProcessDataInput_t(m_processDataIn, InDataValid, m_pqi);
        }

        private ProcessData_t GetOutputs()
        {
            return new ProcessData_t(m_processDataOut, OutDataValid);
        }
    }
}
