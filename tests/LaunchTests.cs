/*
 * Runs the GalvaNo executable as a separate mono process, passing the same positional arguments
 * that the management center uses, against the device that StartStub sets up. Launch builds a tool
 * folder under root once, with the program's assemblies and a serialized update list holding one
 * VS802 Equipment at Dev. It then runs the tool and returns everything the tool wrote to standard
 * output. The first test pushes a zipped package twice: once naming Dev, then naming Tool. It then
 * checks the extracted files and the software version reported by a search. The second test pushes
 * a picture with type 1 and checks the stored logo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using VS802_Update.Cls;
using Xunit;

namespace Tests
{
    // G7: the tool started as the management center starts it, beside the stand-in (device.txt settings)
    public partial class DeviceTests
    {
        // A copy of the tool's folder with data\updatelist.bin naming the stand-in; arguments with &nbsp for spaces
        string Launch(string file, string version_file, int type, string ip)
        {
            string bin = root + "/tool/";
            // The folder is built only once per root; later launches reuse the copied assemblies
            // and the update list.
            if (!Directory.Exists(bin))
            {
                Directory.CreateDirectory(bin + "data");
                foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.Contains("GalvaNo.exe")))
                    File.Copy(f, bin + Path.GetFileName(f));
                using (FileStream fs = File.Create(bin + "data/updatelist.bin"))
                    new BinaryFormatter().Serialize(fs, new List<Equipment> { new Equipment { ip = Dev, addr = new byte[] { 0x12, 1, 2, 3, 4, 5 }, model = "VS802" } });
            }
            // Arguments are file, version file, type, ip and a fixed "1". For example, "/x/version
            // file.txt" becomes "/x/version&nbspfile.txt", so it stays one argument on the command
            // line.
            string args = string.Join(" ", new[] { file, version_file, type.ToString(), ip, "1" }.Select(a => a.Replace(" ", "&nbsp")));
            Process tool = Process.Start(new ProcessStartInfo("mono", bin + "GalvaNo.exe " + args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = bin });
            // Reading starts before WaitForExit, so a full output pipe cannot block the tool while
            // the test waits for it.
            var output = tool.StandardOutput.ReadToEndAsync();
            bool exited = tool.WaitForExit(60000);
            // After 60 seconds the process is killed so it does not outlive the test; the assert
            // then reports the timeout.
            if (!exited) tool.Kill();
            Assert.True(exited, "the tool did not exit");
            return output.Result;
        }

        [Fact]
        public void G7_LaunchUpdatesTheListedDeviceWithTheVersionFromItsFile_ForeignIpGivesUpdateError1()
        {
            StartStub("Addr=120102030405");     // type 0x12: the first round of the search
            var files = new Dictionary<string, byte[]> { { "1/app/main.bin", Bytes(5000) }, { "loader/boot.bin", Bytes(3000) } };
            string package = Zip(files);
            // The version file ends with a newline, but the search later expects exactly "V2".
            File.WriteAllText(root + "/version file.txt", "V2\n");

            // the stand-in's address is not one of this host's
            Assert.Equal("UpdateError:1", Launch(package, root + "/version file.txt", 0, Dev));
            // Only the Tool address gets an update. The output must contain a line that reads
            // exactly "UpdateSuccess:1 UpdateFail:0".
            Assert.Contains("UpdateSuccess:1 UpdateFail:0", Launch(package, root + "/version file.txt", 0, Tool).Split('\n'));
            // Files under "loader/" are expected in folder 0 without the loader prefix, while
            // "1/app/main.bin" keeps its whole path under root.
            Assert.Equal(files["loader/boot.bin"], File.ReadAllBytes(root + "/0/boot.bin"));
            Assert.Equal(files["1/app/main.bin"], File.ReadAllBytes(root + "/1/app/main.bin"));

            Connect();
            Assert.Equal("V2", Search("123456", "VS802").Single().software_version);
        }

        [Fact]
        public void G7_LaunchPushesTheImageAsLogo()
        {
            StartStub("Addr=120102030405");
            string picture = Picture(640, 480);
            // The same picture path is passed as both the package and the version file; type 1
            // selects the logo push.
            Assert.Contains("UpdateSuccess:1 UpdateFail:0", Launch(picture, picture, 1, Tool).Split('\n'));
            // Only the values Jpeg returns at positions 0, 1 and 3 are compared; the value at
            // position 2 is skipped.
            Assert.Equal(new[] { 240, 80, 1 }, Jpeg(root + "/1/res/logo.jpg").Where((v, i) => i != 2));
        }
    }
}
