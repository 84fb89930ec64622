/*
 * Deserializes single parts of a small inline ENI document into the generated ENI element types
 * and checks where each value lands in them.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

namespace EcatConsole.Tests
{
    public class EniElementsTests
    {
        /// <summary>
        /// Holds one cyclic command with two states, Adp and Ado addresses, hex data and one copy
        /// entry, plus a process image with one input and two outputs.
        /// </summary>
        private const string Eni =
            "<EtherCATConfig><Config>" +
            "<Cyclic><CycleTime>1000</CycleTime><Frame><Cmd>" +
            "<State>SAFEOP</State><State>OP</State><Cmd>12</Cmd><Adp>0</Adp><Ado>4096</Ado>" +
            "<Data>0A0B0C</Data><Cnt>3</Cnt><InputOffs>26</InputOffs><OutputOffs>42</OutputOffs>" +
            "<CopyInfos><CopyInfo><SrcBitOffs>0</SrcBitOffs><DstBitOffs>8</DstBitOffs><BitSize>16</BitSize></CopyInfo></CopyInfos>" +
            "</Cmd></Frame></Cyclic>" +
            "<ProcessImage>" +
            "<Inputs><ByteSize>4</ByteSize><Variable><Name>Term 1.In</Name><Comment>x</Comment><DataType>UINT</DataType><BitSize>16</BitSize><BitOffs>208</BitOffs></Variable></Inputs>" +
            "<Outputs><ByteSize>2</ByteSize><Variable><Name>Term 2.Led</Name><DataType>BOOL</DataType><BitSize>1</BitSize><BitOffs>339</BitOffs></Variable>" +
            "<Variable><Name>Term 2.Word</Name><DataType>UINT</DataType><BitSize>16</BitSize><BitOffs>344</BitOffs></Variable></Outputs>" +
            "</ProcessImage></Config></EtherCATConfig>";

        /// <summary>
        /// Moves to the first element with the given name and deserializes from there, with the
        /// root name overridden because the element is not the document root; the assertion fails
        /// if the element is absent.
        /// </summary>
        private static T ReadPart<T>(string element)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(Eni)))
            {
                Assert.True(reader.ReadToDescendant(element));
                return (T)new XmlSerializer(typeof(T), new XmlRootAttribute(element)).Deserialize(reader);
            }
        }

        [Fact]
        public void ReadsProcessImageAndCyclicFrame()
        {
            var image = ReadPart<EtherCATConfigConfigProcessImage>("ProcessImage");
            Assert.Equal(4, image.Inputs.ByteSize);
            Assert.Equal("Term 1.In", image.Inputs.Variable[0].Name);
            Assert.Equal(208, image.Inputs.Variable[0].BitOffs);
            Assert.Equal(2, image.Outputs.Variable.Length);
            Assert.Equal("BOOL", image.Outputs.Variable[0].DataType);
            Assert.Equal(1, image.Outputs.Variable[0].BitSize);
            Assert.Equal(344, image.Outputs.Variable[1].BitOffs);

            var cyclic = ReadPart<EtherCATConfigConfigCyclic>("Cyclic");
            Assert.Equal(1000, cyclic.CycleTime);
            var cmd = cyclic.Frame[0].Cmd[0];
            // Repeated State elements become an array in document order.
            Assert.Equal(new[] { EtherCATConfigConfigCyclicFrameCmdState.SAFEOP, EtherCATConfigConfigCyclicFrameCmdState.OP }, cmd.State);
            Assert.Equal(12, cmd.Cmd);
            Assert.Equal(new[] { ItemsChoiceType2.Adp, ItemsChoiceType2.Ado }, cmd.ItemsElementName);
            // Adp and Ado share the Items array; ItemsElementName records which element each value
            // came from, in the same order.
            Assert.Equal(new[] { 0, 4096 }, cmd.Items);
            // The hex text of Data is decoded to bytes.
            Assert.Equal(new byte[] { 0x0A, 0x0B, 0x0C }, cmd.Item);
            // CntSpecified is set because Cnt appears in the XML.
            Assert.True(cmd.CntSpecified);
            Assert.Equal(42, cmd.OutputOffs);
            // The BitSize of CopyInfo is kept as a string, unlike the integer BitSize of Variable.
            Assert.Equal("16", cmd.CopyInfos[0].BitSize);
        }
    }
}
