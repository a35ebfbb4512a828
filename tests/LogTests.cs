/*
 * Tests logging. CalreviaLog.Write and failing API calls add to a main log in the working
 * directory named after the process ID. CalreviaLogEx writes either to its own file or to a memory
 * buffer at a chosen level. The file log keeps only lines at or above its level, appends or
 * truncates according to the second InitializeFileEx argument, and refuses writes after
 * TerminateEx. The memory log keeps only its newest text and can write it to a file or flush it
 * into the main log.
 */
using System;
using System.Diagnostics;
using System.IO;
using Calrevia.CalreviaCamAPI.NET.Debug;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class LogTests
    {
        private static string MainLog()
        {
            string path = "CalreviaCamApiLog_" + Process.GetCurrentProcess().Id + ".log";
            // A missing file reads as empty text, so the Contains checks fail instead of throwing.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        [Fact]
        public void Write_AppendsToTheMainLog()
        {
            // A fresh GUID makes the line unique, so older log content cannot satisfy the check.
            string text = "written " + Guid.NewGuid();
            Assert.Equal(CamApiStatus.Success, CalreviaLog.Write(CalreviaLogLevel.Info, text));
            Assert.Contains("Info: " + text, MainLog());
        }

        [Fact]
        public void AFailingCall_LeavesItsStatusInTheLog()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                Assert.Equal(CamApiStatus.InvalidCameraHandle, rig.Control.SetWidth(320));
                // A failed status is logged at Error level in the EXIT line for the call.
                Assert.Contains("Error: EXIT:SetWidth, status=InvalidCameraHandle", MainLog());
            }
        }

        [Fact]
        public void FileLog_KeepsTheLinesAtItsLevel()
        {
            string path = Path.GetTempFileName();
            using (CalreviaLogEx log = new CalreviaLogEx(CameraType.TypeU3v))
            {
                // At level Warn, the Error line is kept and the Info line is dropped.
                Assert.Equal(CamApiStatus.Success, log.InitializeFileEx(path, false, CamLogLevel.Warn));
                Assert.Equal(CamApiStatus.Success, log.WriteEx(CamLogLevel.Error, "first"));
                Assert.Equal(CamApiStatus.Success, log.WriteEx(CamLogLevel.Info, "ignored"));
                Assert.Equal(CamApiStatus.Success, log.TerminateEx());
                Assert.Equal("Error: first\n", File.ReadAllText(path));

                // true appends the Warn line after the first run's line, and false in the third
                // run truncates, leaving only the Fatal line.
                Assert.Equal(CamApiStatus.Success, log.InitializeFileEx(path, true, CamLogLevel.Warn));
                Assert.Equal(CamApiStatus.Success, log.WriteEx(CamLogLevel.Warn, "second"));
                Assert.Equal(CamApiStatus.Success, log.TerminateEx());
                Assert.Equal("Error: first\nWarn: second\n", File.ReadAllText(path));

                Assert.Equal(CamApiStatus.Success, log.InitializeFileEx(path, false, CamLogLevel.Warn));
                Assert.Equal(CamApiStatus.Success, log.WriteEx(CamLogLevel.Fatal, "third"));
                Assert.Equal(CamApiStatus.Success, log.TerminateEx());
                Assert.Equal("Fatal: third\n", File.ReadAllText(path));
                // After TerminateEx, WriteEx gives NotInitialize.
                Assert.Equal(CamApiStatus.NotInitialize, log.WriteEx(CamLogLevel.Fatal, "none"));
            }
            File.Delete(path);
        }

        [Fact]
        public void MemoryLog_KeepsTheNewestText_ForAFileOrTheMainLog()
        {
            string path = Path.GetTempFileName();
            using (CalreviaLogEx log = new CalreviaLogEx(CameraType.TypeGev))
            {
                string text = Guid.NewGuid().ToString("N");
                // The buffer holds 16 characters: the 32-character GUID text plus a newline is 33,
                // so only the last 15 GUID characters and the newline, 16 in all, remain.
                Assert.Equal(CamApiStatus.Success, log.InitializeMemEx(16, CamLogLevel.Debug));
                Assert.Equal(CamApiStatus.Success, log.WriteEx(CamLogLevel.Info, text));
                Assert.Equal(CamApiStatus.Success, log.MemOutFileEx(path));
                string newest = text.Substring(text.Length - 15) + "\n";
                Assert.Equal(newest, File.ReadAllText(path));

                // The text stays in memory until MemFlushEx copies it into the main log, and the
                // later MemOutFileEx writes an empty file, so the flush also empties the buffer.
                Assert.DoesNotContain(newest, MainLog());
                Assert.Equal(CamApiStatus.Success, log.MemFlushEx());
                Assert.Contains(newest, MainLog());
                Assert.Equal(CamApiStatus.Success, log.MemOutFileEx(path));
                Assert.Equal("", File.ReadAllText(path));
                Assert.Equal(CamApiStatus.Success, log.TerminateEx());
                Assert.Equal(CamApiStatus.NotInitialize, log.WriteEx(CamLogLevel.Fatal, "none"));
            }
            File.Delete(path);
        }
    }
}
