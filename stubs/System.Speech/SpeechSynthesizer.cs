// Stand-in for Windows' System.Speech.Synthesis.SpeechSynthesizer: Speak runs espeak-ng (Mandarin voice "cmn")
// and copies the WAV it writes into the stream given to SetOutputToWaveStream.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace System.Speech.Synthesis
{
    /// <summary>
    /// 语音合成器：用 espeak-ng 把文本合成为 WAV。
    /// </summary>
    public sealed class SpeechSynthesizer : IDisposable
    {
        private Stream _output;

        /// <summary>语速 -10 到 10</summary>
        public int Rate { get; set; }

        /// <summary>音量 0 到 100</summary>
        public int Volume { get; set; } = 100;

        public void SetOutputToWaveStream(Stream audioDestination)
        {
            _output = audioDestination;
        }

        /// <summary>
        /// 合成文本并把 WAV 写入输出流；未设置输出流时什么也不做。
        /// </summary>
        public void Speak(string textToSpeak)
        {
            // Without an output stream, the real synthesizer speaks to the default audio device;
            // here nothing happens.
            if (_output == null)
            {
                return;
            }

            // Rate and Volume are not range-checked here, unlike the real setters, which throw
            // ArgumentOutOfRangeException. For example, Rate 2 gives -s 205 and Volume 100 gives
            // -a 200.
            var start = new ProcessStartInfo
            {
                FileName = "espeak-ng",
                Arguments = "--stdout -v cmn -s " + (175 + Rate * 15) + " -a " + (Volume * 2),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            byte[] wav;
            string error;
            using (var process = Process.Start(start))
            {
                var buffer = new MemoryStream();
                var outputTask = process.StandardOutput.BaseStream.CopyToAsync(buffer);
                var errorTask = process.StandardError.ReadToEndAsync();
                using (var stdin = new StreamWriter(process.StandardInput.BaseStream, new UTF8Encoding(false)))
                {
                    stdin.Write(textToSpeak);
                }
                outputTask.Wait();
                process.WaitForExit();
                wav = buffer.ToArray();
                error = errorTask.Result;
                if (process.ExitCode != 0 || wav.Length < 44)
                {
                    throw new Exception("espeak-ng failed (exit code " + process.ExitCode + "): " + error.Trim());
                }
            }

            FixSizes(wav);
            _output.Write(wav, 0, wav.Length);
        }

        public void Dispose()
        {
            _output = null;
        }

        /// <summary>
        /// espeak-ng 写到 stdout 时无法回填长度，这里补上 RIFF 与 data 块的真实长度。
        /// </summary>
        private static void FixSizes(byte[] wav)
        {
            WriteInt32(wav, 4, wav.Length - 8);
            int pos = 12;
            while (pos + 8 <= wav.Length)
            {
                var id = Encoding.ASCII.GetString(wav, pos, 4);
                if (id == "data")
                {
                    WriteInt32(wav, pos + 4, wav.Length - pos - 8);
                    return;
                }
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (size < 0)
                {
                    return;
                }
                pos += 8 + size + (size & 1);
            }
        }

        private static void WriteInt32(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }
    }
}
