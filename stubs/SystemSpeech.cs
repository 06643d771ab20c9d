// Stand-in for System.Speech (the host system's speech engine), which Mono does not have.
// Only what the program calls; the speaking is handed to espeak-ng (Debian's espeak-ng package).
// espeak-ng tells no word timings: a word's audio position is its place in the text over the
// length of the wave.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Speech.AudioFormat;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Speech.AudioFormat
{
	public enum AudioBitsPerSample
	{
		Sixteen = 16
	}

	public enum AudioChannel
	{
		Mono = 1
	}

	public class SpeechAudioFormatInfo
	{
		public SpeechAudioFormatInfo(int samplesPerSecond, AudioBitsPerSample bitsPerSample, AudioChannel channel)
		{
			SamplesPerSecond = samplesPerSecond;
			BitsPerSample = (int)bitsPerSample;
			ChannelCount = (int)channel;
		}

		public int SamplesPerSecond { get; private set; }

		public int BitsPerSample { get; private set; }

		public int ChannelCount { get; private set; }
	}
}

namespace System.Speech.Synthesis
{
	public class VoiceInfo
	{
		internal VoiceInfo(string name, string espeakVoice)
		{
			Name = name;
			EspeakVoice = espeakVoice;
		}

		public string Name { get; private set; }

		internal string EspeakVoice { get; private set; }
	}

	public class InstalledVoice
	{
		internal InstalledVoice(VoiceInfo voiceInfo)
		{
			VoiceInfo = voiceInfo;
		}

		public VoiceInfo VoiceInfo { get; private set; }
	}

	public class SpeakProgressEventArgs : EventArgs
	{
		internal SpeakProgressEventArgs(int characterPosition, string text, TimeSpan audioPosition)
		{
			CharacterPosition = characterPosition;
			Text = text;
			AudioPosition = audioPosition;
		}

		public int CharacterPosition { get; private set; }

		public string Text { get; private set; }

		public TimeSpan AudioPosition { get; private set; }
	}

	public class SpeakCompletedEventArgs : EventArgs
	{
	}

	public sealed class SpeechSynthesizer : IDisposable
	{
		private string espeakVoice;
		private string outputPath;
		private SpeechAudioFormatInfo outputFormat;

		public event EventHandler<SpeakProgressEventArgs> SpeakProgress;

		public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

		/// <summary>
		/// The voices that espeak-ng lists: its voice name, and the voice file it is spoken with.
		/// </summary>
		public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
		{
			var voices = new List<InstalledVoice>();
			string[] lines = RunEspeak("--voices", null).Split('\n');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] columns = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (columns.Length >= 5)
				{
					voices.Add(new InstalledVoice(new VoiceInfo(columns[3], columns[4])));
				}
			}
			return voices.AsReadOnly();
		}

		public void SelectVoice(string name)
		{
			foreach (InstalledVoice voice in GetInstalledVoices())
			{
				if (voice.VoiceInfo.Name == name)
				{
					espeakVoice = voice.VoiceInfo.EspeakVoice;
					return;
				}
			}
			throw new ArgumentException("No installed voice is named " + name, "name");
		}

		public void SetOutputToWaveFile(string path, SpeechAudioFormatInfo formatInfo)
		{
			outputPath = path;
			outputFormat = formatInfo;
		}

		/// <summary>
		/// Speaks the text into the wave file, raising SpeakProgress for each word and then
		/// SpeakCompleted.
		/// </summary>
		public void Speak(string textToSpeak)
		{
			// System.Speech speaks to the default audio device when no output has been set; here
			// that case throws instead.
			if (outputPath == null)
			{
				throw new InvalidOperationException("The stand-in speaks only to a wave file: call SetOutputToWaveFile first.");
			}
			string rawPath = Path.GetTempFileName();
			try
			{
				RunEspeak((espeakVoice == null ? "" : "-v " + espeakVoice + " ") + "--stdin -w \"" + rawPath + "\"", textToSpeak);
				short[] samples = ReadWave(File.ReadAllBytes(rawPath), out int sampleRate);
				WriteWave(outputPath, samples, sampleRate, outputFormat);

				double seconds = (double)samples.Length / sampleRate;
				// Every SpeakProgress comes only after the whole wave is written, all in one
				// burst; System.Speech raises each one as synthesis reaches that word.
				foreach (Match word in Regex.Matches(textToSpeak, @"\S+"))
				{
					var position = TimeSpan.FromSeconds(seconds * word.Index / textToSpeak.Length);
					SpeakProgress?.Invoke(this, new SpeakProgressEventArgs(word.Index, word.Value, position));
				}
			}
			finally
			{
				File.Delete(rawPath);
			}
			SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs());
		}

		public void Dispose()
		{
		}

		private static string RunEspeak(string arguments, string input)
		{
			var start = new ProcessStartInfo("espeak-ng", arguments)
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				CreateNoWindow = true,
			};
			using (Process process = Process.Start(start))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(input ?? "");
				process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new InvalidOperationException("espeak-ng " + arguments + " failed with exit code " + process.ExitCode);
				}
				return output;
			}
		}

		/// <summary>
		/// The 16-bit mono samples of the wave espeak-ng writes.
		/// </summary>
		private static short[] ReadWave(byte[] wave, out int sampleRate)
		{
			sampleRate = BitConverter.ToInt32(wave, 24);
			int at = 12;
			while (Encoding.ASCII.GetString(wave, at, 4) != "data")
			{
				at += 8 + BitConverter.ToInt32(wave, at + 4);
			}
			int length = Math.Min(BitConverter.ToInt32(wave, at + 4), wave.Length - at - 8) / 2;
			var samples = new short[length];
			Buffer.BlockCopy(wave, at + 8, samples, 0, length * 2);
			return samples;
		}

		/// <summary>
		/// Writes the samples as PCM in the format asked for, resampled linearly to its rate.
		/// </summary>
		private static void WriteWave(string path, short[] samples, int sampleRate, SpeechAudioFormatInfo format)
		{
			int count = (int)((long)samples.Length * format.SamplesPerSecond / sampleRate);
			int blockAlign = format.ChannelCount * format.BitsPerSample / 8;
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				writer.Write(36 + count * blockAlign);
				writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)format.ChannelCount);
				writer.Write(format.SamplesPerSecond);
				writer.Write(format.SamplesPerSecond * blockAlign);
				writer.Write((short)blockAlign);
				writer.Write((short)format.BitsPerSample);
				writer.Write(Encoding.ASCII.GetBytes("data"));
				writer.Write(count * blockAlign);
				for (int i = 0; i < count; i++)
				{
					double source = (double)i * sampleRate / format.SamplesPerSecond;
					int left = (int)source;
					int right = Math.Min(left + 1, samples.Length - 1);
					short value = (short)Math.Round(samples[left] + (samples[right] - samples[left]) * (source - left));
					for (int channel = 0; channel < format.ChannelCount; channel++)
					{
						writer.Write(value);
					}
				}
			}
		}
	}
}
