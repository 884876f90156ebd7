/*
 * Runs the tool's search, update and file transfer against DeviceStub.exe, which is started inside
 * a network namespace. Each test launches the stub with key=value settings and waits for its first
 * output line. It then binds an UpdateManage to the tool address and turns callbacks into
 * TaskCompletionSources, which it awaits for up to 30 seconds. Dispose kills the stub, closes both
 * UDP connections and deletes the per-test folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using GalvaNo;
using VS802_Update;
using VS802_Update.Cls;
using Xunit;

namespace Tests
{
    // End to end against the device stand-in, inside the network namespaces test.sh makes (stubs/netns.sh)
    public partial class DeviceTests : IDisposable
    {
        static readonly string Dev = Environment.GetEnvironmentVariable("GALVA_DEV_IP");
        static readonly string Tool = Environment.GetEnvironmentVariable("GALVA_TOOL_IP");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder. The folder
        /// is passed to the stub as Root, and the assertions read the stub's stored files from it.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "galva-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled from the process output thread, so every access takes the lock.
        /// </summary>
        readonly List<string> lines = new List<string>();
        readonly Random random = new Random();
        Process stub;
        UpdateManage manage;

        void Start(params string[] settings)
        {
            // The stub must be running before the tool binds and sends anything.
            StartStub(settings);
            Connect();
        }

        void Connect()
        {
            manage = new UpdateManage(Tool);
            manage.group_Device_Search_finesh += (a, list) => { };
        }

        // The search broadcasts: run only where lo and the veth are the only interfaces
        void StartStub(params string[] settings)
        {
            // Fails with the given message unless GALVA_DEV_IP is set and the only interfaces are
            // lo and veth0.
            Assert.True(Dev != null && NetworkInterface.GetAllNetworkInterfaces().All(n => n.Name == "lo" || n.Name == "veth0"),
                "needs the network namespaces of test.sh");
            Directory.CreateDirectory(root);
            // Each setting is quoted as one argument, so Start("Model=M1") adds Root=<folder>
            // "Model=M1" after the stub path.
            stub = Process.Start(new ProcessStartInfo("ip", string.Format("netns exec {0} mono {1} Root={2}{3}", Environment.GetEnvironmentVariable("GALVA_DEV_NS"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeviceStub.exe"), root, string.Concat(settings.Select(s => " \"" + s + "\""))))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // A null Data marks the end of the stream and is skipped.
            stub.OutputDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            stub.BeginOutputReadLine();
            // The first output line shows the stub is listening.
            Until(() => lines.Count > 0);
        }

        public void Dispose()
        {
            if (stub != null && !stub.HasExited) stub.Kill();
            if (manage != null) { manage.udp_connect.close(); manage.udp_connect2.close(); }
            if (client != null) client.Close();
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        string[] Lines()
        {
            // Returns a copy, so callers can search it while output keeps arriving.
            lock (lines) return lines.ToArray();
        }

        static void Until(Func<bool> done)
        {
            // Polls up to 200 times at 50 ms, about 10 seconds. The final check lets a condition
            // that became true during the last sleep still pass.
            for (int i = 0; i < 200 && !done(); i++) Thread.Sleep(50);
            Assert.True(done());
        }

        static T Await<T>(TaskCompletionSource<T> t)
        {
            Assert.True(t.Task.Wait(30000), "no answer");
            return t.Task.Result;
        }

        byte[] Bytes(int n)
        {
            byte[] b = new byte[n];
            random.NextBytes(b);
            return b;
        }

        // an update package: loader/ entries are the loader files
        string Zip(Dictionary<string, byte[]> files)
        {
            // File.Create truncates, so each call replaces the previous package of the same name.
            using (ZipArchive zip = new ZipArchive(File.Create(root + "/new pkg.zip"), ZipArchiveMode.Create))
                foreach (var f in files)
                    using (Stream s = zip.CreateEntry(f.Key).Open()) s.Write(f.Value, 0, f.Value.Length);
            return root + "/new pkg.zip";
        }

        List<DEVICE_BASE_INFO> Search(string code, string model)
        {
            // G2 searches twice, so it waits until the earlier search has cleared search_flag.
            Until(() => !manage.search_flag);
            var done = new TaskCompletionSource<List<DEVICE_BASE_INFO>>();
            int progress = 0;
            // the window's list (a round per device type); Stop's flag, as its button sets it, once the first round is over
            Assert.True(manage.search_device(code, model, MainForm.search_list(), p => { progress = p; MainForm.update_cancel_flag = true; },
                list => done.TrySetResult(new List<DEVICE_BASE_INFO>(list))));
            List<DEVICE_BASE_INFO> found = Await(done);
            // A value strictly between 0 and 100 shows the search ended early, after the first
            // round, and did not run every round.
            Assert.InRange(progress, 1, 99);
            return found;
        }

        int[] Update(string model)
        {
            var done = new TaskCompletionSource<int[]>();
            // One target at the stub's address, with an all-zero 6-byte address field.
            List<DEVICE_INFO> list = new List<DEVICE_INFO> { new DEVICE_INFO { dest_ip = Dev, dest_addr = new byte[6], dev_model = model, version = "V2" } };
            // The result reads as {ok count, fail count, first device's result as 1 or 0}, so
            // {1,0,1} is a success and {0,1,0} a refusal.
            Assert.True(manage.update_device(list, (l, ok, fail) => done.TrySetResult(new[] { ok, fail, l[0].result ? 1 : 0 }), p => { }));
            return Await(done);
        }

        TaskCompletionSource<FileTask.FILE_TASK_DESC> Send(string source, string dest)
        {
            var done = new TaskCompletionSource<FileTask.FILE_TASK_DESC>();
            // Any result other than FILE_FLAG_OK becomes null. The source is returned without
            // being awaited, so G4 can run two transfers at once.
            Assert.True(manage.file_transfer(source, dest, Protocol.FILE_TRANSFER_TYPE.TYPE_DOWMLOAD, Dev,
                (desc, result) => done.TrySetResult(result == Protocol.FILE_FLAG.FILE_FLAG_OK ? desc : null), (desc, p) => { }));
            return done;
        }

        [Fact]
        public void G2_SearchFindsTheStandInWithItsVersions_WrongCodeFindsNone_StopEndsIt()
        {
            // type 0x12 is the first round of the window's search
            Start("SecCode=42", "Model=M1", "Addr=120B0C0D0E0F", "Software=S2", "Hardware=H3", "MCU=U4", "MAC=M5");
            DEVICE_BASE_INFO dev = Search("42", "M1").Single();
            // The 6 address bytes are compared as hex, so they must round-trip to the Addr setting
            // exactly.
            Assert.Equal(new[] { Dev, "120B0C0D0E0F", "M1", "S2", "H3", "U4", "M5" }, new[] { dev.dest_ip,
                UpdateManage.ToHexString(dev.dest_addr, 6), dev.dev_model, dev.software_version, dev.hardware_version, dev.mcu_version, dev.mac });
            // With the wrong security code, the search still ends normally but finds nothing.
            Assert.Empty(Search("41", "M1"));
        }

        [Fact]
        public void G3_UpdateSendsEveryFileOfThePackageLoaderFirst_RefusedStartFails()
        {
            Start("Model=M1");
            var files = new Dictionary<string, byte[]> { { "root.cfg", Bytes(10) }, { "1/app/main.bin", Bytes(5000) }, { "loader/boot.bin", Bytes(3000) } };
            MainForm.unpack_package(Zip(files));

            Assert.Equal(new[] { 1, 0, 1 }, Update("M1"));
            // A loader/ entry is stored under part 0 without the loader/ prefix. The first
            // "stored" line being boot.bin shows it was sent before the other files.
            Assert.Equal(files["loader/boot.bin"], File.ReadAllBytes(root + "/0/boot.bin"));
            Assert.Equal(files["1/app/main.bin"], File.ReadAllBytes(root + "/1/app/main.bin"));
            Assert.Equal(files["root.cfg"], File.ReadAllBytes(root + "/0/root.cfg"));
            Assert.Equal("stored 0:boot.bin 3000", Lines().First(l => l.StartsWith("stored")));

            // The stub reports M1, so an update for M2 is refused.
            Assert.Equal(new[] { 0, 1, 0 }, Update("M2"));

            // a part without files is passed over
            MainForm.unpack_package(Zip(new Dictionary<string, byte[]> { { "root.cfg", Bytes(10) } }));
            Assert.Equal(new[] { 1, 0, 1 }, Update("M1"));
            MainForm.unpack_package(Zip(new Dictionary<string, byte[]> { { "loader/boot.bin", Bytes(10) } }));
            Assert.Equal(new[] { 1, 0, 1 }, Update("M1"));
        }

        [Fact]
        public void G4_SentFilesArriveWhole_NegotiationTakesSmallerBlockAndLargerTimes()
        {
            // The stub offers a 512-byte block, an 8000 ms timeout and a 100 ms resend delay. The
            // asserted 500 ms resend delay is the larger of the two offers.
            Start("Pack_Size=512", "Time_Out=8000", "Resend_Delay=100");
            File.WriteAllBytes(root + "/a.bin", Bytes(200000));
            var first = Send(root + "/a.bin", "/data/a.bin");
            // "1:b.bin" lands at root/1/b.bin, as the assertions below check. At 512 bytes a
            // block, 200000 bytes take 391 blocks.
            var second = Send(root + "/a.bin", "1:b.bin");
            FileTask.FILE_TASK_DESC[] done = { Await(first), Await(second) };
            Assert.DoesNotContain(null, done);
            Assert.Equal(File.ReadAllBytes(root + "/a.bin"), File.ReadAllBytes(root + "/data/a.bin"));
            Assert.Equal(File.ReadAllBytes(root + "/a.bin"), File.ReadAllBytes(root + "/1/b.bin"));
            Assert.Equal(new uint[] { 512, 8000, 500 }, new[] { done[0].block_size, done[0].time_out, done[0].resend_delay });
        }

        [Fact]
        public void DataAskPastTheEndIsAnsweredWithTheErrorFlag()
        {
            Start("Past_End=1");
            File.WriteAllBytes(root + "/a.bin", Bytes(100));
            // The transfer ends without FILE_FLAG_OK, so Send's callback passes null.
            Assert.Null(Await(Send(root + "/a.bin", "/data/a.bin")));
            Until(() => Lines().Contains("past end flag 0"));
        }

        [Fact]
        public void AFileTaskThatEndedTakesALateDestroy()
        {
            // No stub is started, so nothing answers on port 16802.
            Connect();
            var done = new TaskCompletionSource<Protocol.FILE_FLAG>();
            // no device answers its probe
            FileTask task = new FileTask(new FileTask.FILE_TASK_DESC { dest_ip = Dev, dest_port = 16802, file_name = "0:a.bin" },
                manage.udp_connect, true, (d, r) => done.TrySetResult(r), null);
            task.File_Task_Start();
            Assert.Equal(Protocol.FILE_FLAG.FILE_FLAG_ERRO, Await(done));
            // Destroy is called after the task has already reported its error. The test passes if
            // nothing throws.
            Thread.Sleep(200);
            task.File_Task_Destroy();
        }
    }
}
