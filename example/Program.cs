/*
 * Brings up EtherCAT on one node from the command line in a fixed order: the real-time master
 * process is created first, then EtherCAT is opened, OP is requested through Request, and the
 * shared run report is printed. Next, the Outputs variables of the ENI's ProcessImage are read,
 * and each one is written into the VIOS output area with a first byte of 1. The area is then read
 * back to show both buffers. Delete is called only after the ENI form has been closed.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using EcatConsole;
using EcatIFLib;
using MelneRa;

namespace EcatConsoleExample
{
    /// <summary>
    /// Does the console's part on one node: starts the master, opens EtherCAT and requests OP,
    /// lists the ENI's outputs, writes 1 to each, and shows the ENI file.
    /// Usage: Example.exe NodeName MasterRtaFile EniFile
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Returns 2 on a wrong argument count and 1 when the master cannot be created; the later
        /// calls only print their statuses and leave the exit code at 0.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Usage: Example.exe NodeName MasterRtaFile EniFile");
                return 2;
            }
            string node = args[0];
            string eniFile = args[2];

            // マスター起動
            try
            {
                // args[1] is the master RTA file; on success the process handle is printed, and on
                // failure the INtimeException status is printed.
                Console.WriteLine("Master started on {0}: process {1}", node, INtime.ntxCreateRtProcess(node, args[1], ""));
            }
            catch (INtimeException ex)
            {
                Console.WriteLine("ntxCreateRtProcess failed: status {0}", ex.status);
                return 1;
            }

            // EtherCAT Open、OP要求
            EcatIF ecat = new EcatIF();
            Console.WriteLine("EhOpen: {0}", Request(ecat, node, EcatIF.MSGID_EhOpen, 0));
            Console.WriteLine("CheckOpenCatalog: {0}", ecat.CheckOpenCatalog(node));
            // Argument 8 is the OP state, as the printed label says.
            Console.WriteLine("EhRqState(OP): {0}", Request(ecat, node, EcatIF.MSGID_EhRqState, 8));
            // ReadShMemory fills stRUN, so the state fields are read only after that call;
            // trailing NUL characters of the fixed product-name array are trimmed.
            Console.WriteLine("ReadShMemory: {0}, master state {1}, request state {2}, cycle count {3}, product \"{4}\"",
                ecat.ReadShMemory(node), ecat.stRUN.uiMasterState, ecat.stRUN.uiRequestState,
                ecat.stRUN.uiCycleCount, new string(ecat.stRUN.chProductName0).TrimEnd('\0'));

            // ENIのProcessImage読み込み
            EtherCATConfigConfigProcessImage image;
            using (XmlReader reader = XmlReader.Create(eniFile))
            {
                // Moves to the first ProcessImage element; the root override lets the serializer
                // accept it even though it is not the document root.
                reader.ReadToDescendant("ProcessImage");
                XmlSerializer serializer = new XmlSerializer(typeof(EtherCATConfigConfigProcessImage), new XmlRootAttribute("ProcessImage"));
                image = (EtherCATConfigConfigProcessImage)serializer.Deserialize(reader);
            }
            foreach (VariableType variable in image.Outputs.Variable)
            {
                Console.WriteLine("Output {0}: BitSize {1}, BitOffs {2}", variable.Name, variable.BitSize, variable.BitOffs);
            }

            // VIOS OUTへ書込み
            Console.WriteLine("ReadViosInOutMemory: {0}", ecat.ReadViosInOutMemory(node));
            // The buffers have already been read once here; before that first read,
            // WriteViosOutMemory returns ERR_LOOKUP_MEMORY, as EcatIFTests shows.
            foreach (VariableType variable in image.Outputs.Variable)
            {
                // Sizes 8, 16, 32 and 64 are written as whole words and any other size as bit
                // data; for example, BitSize 1 gives isBitData true and a 1-byte value, while
                // BitSize 16 gives false and 2 bytes, of which only the first is set to 1.
                bool isBitData = !new[] { 8, 16, 32, 64 }.Contains(variable.BitSize);
                byte[] value = new byte[(variable.BitSize + 7) / 8];
                value[0] = 1;
                Console.WriteLine("WriteViosOutMemory {0}: {1}", variable.Name,
                    ecat.WriteViosOutMemory(isBitData, variable.BitSize, variable.BitOffs, value));
            }
            Thread.Sleep(100);
            Console.WriteLine("ReadViosInOutMemory: {0}", ecat.ReadViosInOutMemory(node));
            // Shows the first 16 bytes of each buffer, so both buffers need at least 16 bytes.
            Console.WriteLine("OUT: {0}", BitConverter.ToString(ecat.m_VoBuff, 0, 16));
            Console.WriteLine("IN:  {0}", BitConverter.ToString(ecat.m_ViBuff, 0, 16));

            // ENIファイル確認
            using (frmENI form = new frmENI())
            {
                form.eniFile = eniFile;
                // ShowDialog blocks until the form is closed, so Delete runs only after that.
                form.ShowDialog();
            }
            Console.WriteLine("Delete: {0}", ecat.Delete());
            return 0;
        }

        /// <summary>
        /// Builds an initialized MSG_IFAPI with the message ID and one argument, sends it to the
        /// node, and returns SendEhReqest's status; the answer message is discarded.
        /// </summary>
        static int Request(EcatIF ecat, string node, ushort msgId, uint arg)
        {
            EcatIF.MSG_IFAPI msg = new EcatIF.MSG_IFAPI();
            msg.Init();
            msg.woMsgID = msgId;
            msg.dwArg[0] = arg;
            EcatIF.MSG_IFAPI ans = new EcatIF.MSG_IFAPI();
            return ecat.SendEhReqest(node, msg, ref ans);
        }
    }
}
