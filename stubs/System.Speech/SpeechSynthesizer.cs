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
        private int _rate;
        private int _volume = 100;
        private Stream _output;

        /// <summary>
        /// 语速 -10 到 10。
        /// </summary>
        public int Rate
        {
            get { return _rate; }
            set
            {
                if (value < -10 || value > 10)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Rate must be between -10 and 10.");
                }
                _rate = value;
            }
        }

        /// <summary>
        /// 音量 0 到 100。
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Volume must be between 0 and 100.");
                }
                _volume = value;
            }
        }

        public void SetOutputToWaveStream(Stream audioDestination)
        {
            _output = audioDestination ?? throw new ArgumentNullException(nameof(audioDestination));
        }

        /// <summary>
        /// 合成文本并把 WAV 写入输出流；未设置输出流时什么也不做。
        /// </summary>
        public void Speak(string textToSpeak)
        {
            if (textToSpeak == null)
            {
                throw new ArgumentNullException(nameof(textToSpeak));
            }
            if (_output == null)
            {
                return;
            }

            var start = new ProcessStartInfo
            {
                FileName = "espeak-ng",
                Arguments = "--stdout -v cmn -s " + (175 + _rate * 15) + " -a " + (_volume * 2),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            byte[] wav;
            string error;
            Process started;
            try
            {
                started = Process.Start(start);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                throw new Exception("espeak-ng could not be started: " + e.Message, e);
            }
            using (var process = started)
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
