using System.Collections.Generic;
using UnityEngine;

namespace MIVIRO.Audio
{
  /// <summary>
  /// This class is a compressor filter for audio, removing depth over a certain dynamic range.
  /// </summary>
  public class AudioCompressorFilter : MonoBehaviour
  {
    // --------------------------------------------------
    // Constants
    // --------------------------------------------------
    /// <summary>
    /// The minimum amplitude handled by this filter.
    /// </summary>
    private const float s_minAmplitude = 0.001f;

    // --------------------------------------------------
    // Instance Data
    // --------------------------------------------------
    /// <summary>
    /// The detection type for the compressor.
    /// </summary>
    [SerializeField]
    private DetectionType m_detection;

    /// <summary>
    /// The processing type for the compressor.
    /// </summary>
    [SerializeField]
    private ProcessType m_process;

    /// <summary>
    /// The gain in db to apply to the input audio.
    /// </summary>
    [SerializeField]
    [Range(-12.0f, 24.0f)]
    private float m_inputGainDb;

    /// <summary>
    /// The lower threshold, in db, of the compressor.
    /// Below this threshold, no compression is applied with db/db factor.
    /// </summary>
    [SerializeField]
    [Range(-80.0f, 0.0f)]
    private float m_minThresholdDb = -80.0f;

    /// <summary>
    /// The upper threshold, in db, of the compressor.
    /// Above this threshold, no compression is applied with db/db factor.
    /// </summary>
    [SerializeField]
    [Range(-80.0f, 0.0f)]
    private float m_maxThresholdDb;

    /// <summary>
    /// The minimum threshold compression ratio (db/db).
    /// </summary>
    [Range(1.0f, 20.0f)]
    [SerializeField]
    private float m_minThresholdCompressionRatio = 4.0f;

    /// <summary>
    /// The maximum threshold compression ratio (db/db).
    /// </summary>
    [SerializeField]
    [Range(1.0f, 20.0f)]
    private float m_maxThresholdCompressionRatio = 4.0f;

    /// <summary>
    /// The gain in db to apply to the output audio.
    /// </summary>
    [SerializeField]
    [Range(-12.0f, 24.0f)]
    private float m_outputGainDb;

    /// <summary>
    /// The duration, in seconds, of the attack.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 0.2f)]
    private float m_attackDurationS = 0.01f;

    /// <summary>
    /// The duration, in seconds, of the release.
    /// </summary>
    [Range(0.01f, 3.0f)]
    [SerializeField]
    private float m_releaseDurationS = 0.05f;

    /// <summary>
    /// The audio configuration sample rate.
    /// </summary>
    private int m_audioOutputSampleRate;

    /// <summary>
    /// The audio configuration channel count.
    /// </summary>
    private int m_audioChannelCount;

    /// <summary>
    /// The audio configuration length of each channel in samples.
    /// </summary>
    private int m_audioChannelLength;

    /// <summary>
    /// The array of envelope detectors, one per configured audio channel.
    /// </summary>
    private EnvelopeDetector[] m_envelopeDetectors;

    /// <summary>
    /// The slope calculator.
    /// </summary>
    private SlopeCalculator m_slopeCalculator;

    /// <summary>
    /// The per-channel array of channel data, interleaved into the audio callback buffer.
    /// </summary>
    private float[][] m_channelData;

    /// <summary>
    /// The per-channel array of envelope data, one per configured audio channel.
    /// </summary>
    private float[][] m_envelopeData;

    // --------------------------------------------------
    // Methods
    // --------------------------------------------------
    /// <summary>
    /// This method deinterleaves the interleaved buffer.
    /// </summary>
    /// <param name="data">The buffer to deinterleave.</param>
    /// <param name="channelCount">The number of channels present in the processing buffer.</param>
    /// <param name="channelLength">The length of each channel, in samples.</param>
    /// <param name="result">The per-channel deinterleaved samples.</param>
    private static void DeinterleaveBuffer(float[] data, int channelCount, int channelLength, float[][] result)
    {
      // Sample j of channel i sits at j * channelCount + i. For example, in stereo, sample 3 of
      // channel 1 is data[7]. data must hold at least channelCount * channelLength samples.
      for (int i = 0; i < channelCount; i++)
      {
        for (int j = 0; j < channelLength; j++)
        {
          result[i][j] = data[j * channelCount + i];
        }
      }
    }

    /// <summary>
    /// This method converts an amplitude to a decibel value.
    /// </summary>
    /// <param name="a">The amplitude.</param>
    /// <returns>A decibel value equal to the provided amplitude.</returns>
    private static float AmplitudeToDecibel(float a)
    {
      // a must be positive: 0 gives negative infinity and a negative value gives NaN. 0.5 gives
      // about -6.02 dB, and 1 gives 0 dB.
      return 20.0f * Mathf.Log10(a);
    }

    /// <summary>
    /// This method converts a decibel value to an amplitude.
    /// </summary>
    /// <param name="db">The decibel to convert.</param>
    /// <returns>An amplitude equal to the provided decibel.</returns>
    private static float DecibelToAmplitude(float db)
    {
      // This is the inverse of AmplitudeToDecibel. -6 dB gives about 0.501, and +20 dB gives 10.
      return Mathf.Pow(10, db / 20.0f);
    }

    /// <summary>
    /// This method computes the slope for a compressor.
    /// </summary>
    /// <param name="ratio">The ratio.</param>
    /// <returns>The resulting slope.</returns>
    private static float CompressorSlope(float ratio)
    {
      // The result is the fraction of the overshoot removed. Ratio 4 gives 0.75, so 8 dB past a
      // threshold is cut by 6 dB, leaving 2 dB. Ratio 1 gives 0, which means no change.
      return 1.0f - 1.0f / ratio;
    }

    /// <summary>
    /// This method computes the slope for a limiter.
    /// </summary>
    /// <param name="ratio">The ratio.</param>
    /// <returns>The resulting slope.</returns>
    private static float LimiterSlope(float ratio)
    {
      // The ratio is ignored. A slope of 1 removes the whole overshoot and pins the level at the
      // threshold.
      return 1.0f;
    }

    /// <summary>
    /// [Unity Message] Handles enabling the object.
    /// </summary>
    private void OnEnable()
    {
      // Query audio configuration information.
      m_audioOutputSampleRate = AudioSettings.outputSampleRate;

      // The channel count follows the speaker mode, and Prologic is treated as two channels. Any
      // mode not listed throws here.
      switch (AudioSettings.speakerMode)
      {
        case AudioSpeakerMode.Mono:
          m_audioChannelCount = 1;
          break;
        case AudioSpeakerMode.Stereo:
          m_audioChannelCount = 2;
          break;
        case AudioSpeakerMode.Quad:
          m_audioChannelCount = 4;
          break;
        case AudioSpeakerMode.Surround:
          m_audioChannelCount = 5;
          break;
        case AudioSpeakerMode.Mode5point1:
          m_audioChannelCount = 6;
          break;
        case AudioSpeakerMode.Mode7point1:
          m_audioChannelCount = 8;
          break;
        case AudioSpeakerMode.Prologic:
          m_audioChannelCount = 2;
          break;
        default:
          throw new System.NotSupportedException(AudioSettings.speakerMode.ToString());
      }

      int dspBufferLength;
      int numBuffers;
      // Each channel buffer is sized to the DSP buffer length. The audio callback is expected to
      // deliver exactly this many frames.
      AudioSettings.GetDSPBufferSize(out dspBufferLength, out numBuffers);
      m_audioChannelLength = dspBufferLength;

      // Build the envelope detectors, one per channel
      m_envelopeDetectors = new EnvelopeDetector[m_audioChannelCount];
      // Each channel gets its own detector instance because a detector carries its envelope from
      // one callback to the next.
      switch (m_detection)
      {
        case DetectionType.Peak:
          for (int i = 0; i < m_audioChannelCount; i++)
          {
            m_envelopeDetectors[i] = new PeakEnvelopeDetector();
          }
          break;

        case DetectionType.RootMeanSquare:
          for (int i = 0; i < m_audioChannelCount; i++)
          {
            // Each RMS detector averages the last 128 squared samples of its own channel.
            const int windowLength = 128;
            m_envelopeDetectors[i] = new RmsEnvelopeDetector(windowLength);
          }
          break;

        default:
          throw new System.NotImplementedException(m_detection.ToString());
      }

      // Build the slope calculator.
      switch (m_process)
      {
        case ProcessType.Compressor:
          m_slopeCalculator = CompressorSlope;
          break;
        case ProcessType.Limiter:
          m_slopeCalculator = LimiterSlope;
          break;
        default:
          throw new System.NotImplementedException(m_process.ToString());
      }

      // Build the deinterleaved buffer.
      m_channelData = new float[m_audioChannelCount][];
      // All buffers are allocated here, once, so the audio callback itself does not allocate.
      for (int i = 0; i < m_channelData.Length; i++)
      {
        m_channelData[i] = new float[m_audioChannelLength];
      }

      // Build the envelope buffers.
      m_envelopeData = new float[m_audioChannelCount][];
      for (int i = 0; i < m_envelopeData.Length; i++)
      {
        m_envelopeData[i] = new float[m_audioChannelLength];
      }
    }

    /// <summary>
    /// [Unity Message] Handles processing an audio buffer.
    /// </summary>
    /// <param name="data">The input audio buffer, which will be fed back to the speakers.</param>
    /// <param name="channelCount">The number of channels interleaved in the buffer.</param>
    private void OnAudioFilterRead(float[] data, int channelCount)
    {
      // Cache off the input gain in amplitude
      float inputGainA = DecibelToAmplitude(m_inputGainDb);

      // Cache off the output gain in amplitude
      float outputGainA = DecibelToAmplitude(m_outputGainDb);

      // Input gain is applied before detection, so the thresholds are compared against the boosted
      // level.
      for (int i = 0; i < data.Length; i++)
      {
        data[i] *= inputGainA;
      }

      // Deinterleave the buffer.
      DeinterleaveBuffer(data, m_audioChannelCount, m_audioChannelLength, m_channelData);

      // Build the envelopes.
      for (int i = 0; i < m_envelopeDetectors.Length; i++)
      {
        // Detectors keep state across calls, so detector i must only ever be fed channel i.
        m_envelopeDetectors[i].GetEnvelope(m_channelData[i], m_attackDurationS, m_releaseDurationS, m_audioOutputSampleRate, m_envelopeData[i]);
      }

      // Compute the maximum amplitude between all channels
      for (int i = 0; i < m_envelopeData[0].Length; i++)
      {
        // The loudest channel at each frame drives one gain for all channels. The result
        // overwrites channel 0's envelope.
        float maxAmplitude = 0.0f;

        for (int j = 0; j < m_envelopeData.Length; j++)
        {
          if (m_envelopeData[j][i] > maxAmplitude)
          {
            maxAmplitude = m_envelopeData[j][i];
          }
        }

        m_envelopeData[0][i] = maxAmplitude;
      }

      // Compute the resultant compression.
      float minThresholdSlope = m_slopeCalculator(m_minThresholdCompressionRatio);
      float maxThresholdSlope = m_slopeCalculator(m_maxThresholdCompressionRatio);

      // i steps one frame of channelCount samples at a time, and j indexes the frame. channelCount
      // here must equal m_audioChannelCount used when deinterleaving.
      for (int i = 0, j = 0; i < data.Length; i += channelCount, j++)
      {
        // Convert the linear amplitude maximum into a decibel value
        float amplitudeDecibel = AmplitudeToDecibel(Mathf.Max(s_minAmplitude, m_envelopeData[0][j]));

        // Compute the db change.
        float deltaDb = 0.0f;

        // Below the lower threshold, deltaDb is positive and quiet signal is raised. With ratio 4,
        // threshold -40 and level -50, the gain is 0.75 * 10 = +7.5 dB. The 0.001 floor keeps
        // levels at or above -60 dB, so a lower threshold under -60 never applies.
        if (amplitudeDecibel < m_minThresholdDb)
        {
          deltaDb = minThresholdSlope * (m_minThresholdDb - amplitudeDecibel);
        }
        else if (m_maxThresholdDb < amplitudeDecibel)
        {
          // Above the upper threshold, deltaDb is negative. With ratio 4, threshold -20 and level
          // -12, the gain is 0.75 * -8 = -6 dB, a factor of about 0.5. Between the thresholds, the
          // gain stays at 0 dB.
          deltaDb = maxThresholdSlope * (m_maxThresholdDb - amplitudeDecibel);
        }

        // Convert the db change value into a linear scale factor.
        float delta = DecibelToAmplitude(deltaDb);

        // Apply compression to the audio buffer.
        for (int k = 0; k < channelCount; k++)
        {
          // Output gain is folded into the same multiply.
          data[i + k] *= delta * outputGainA;
        }
      }
    }

    private delegate float SlopeCalculator(float ratio);

    private abstract class EnvelopeDetector
    {
      /// <summary>
      /// This value persists across calls, so the envelope continues smoothly from one buffer into
      /// the next.
      /// </summary>
      private float m_envelopeOut;

      public EnvelopeDetector()
      {
        m_envelopeOut = 0.0f;
      }

      public void GetEnvelope(float[] data, float attackDuration, float releaseDuration, int sampleRate, float[] result)
      {
        // These are one-pole smoothing coefficients. An attack of 0.01 s at 48000 Hz gives
        // exp(-1/480), about 0.998. An attack of 0 gives exp(-infinity) = 0, so the envelope jumps
        // straight to the input.
        float attackFactor = Mathf.Exp(-1.0f / (attackDuration * sampleRate));
        float releaseFactor = Mathf.Exp(-1.0f / (releaseDuration * sampleRate));

        for (int i = 0; i < data.Length; i++)
        {
          // Query the envelope input
          float envelopeIn = GetEnvelopeIn(data, i);

          // Rising input uses the attack coefficient, and falling input uses the release
          // coefficient.
          if (m_envelopeOut < envelopeIn)
          {
            m_envelopeOut = envelopeIn + attackFactor * (m_envelopeOut - envelopeIn);
          }
          else
          {
            m_envelopeOut = envelopeIn + releaseFactor * (m_envelopeOut - envelopeIn);
          }

          result[i] = m_envelopeOut;
        }
      }

      protected abstract float GetEnvelopeIn(float[] data, int index);
    }

    private class PeakEnvelopeDetector : EnvelopeDetector
    {
      public PeakEnvelopeDetector()
      {
      }

      protected override float GetEnvelopeIn(float[] data, int index)
      {
        float result = Mathf.Abs(data[index]);
        return result;
      }
    }

    private class RmsEnvelopeDetector : EnvelopeDetector
    {
      private Queue<float> m_window;

      private float m_sumSquared;

      public RmsEnvelopeDetector(int windowLength)
      {
        // The window starts full of zeros, so the RMS ramps up over the first windowLength
        // samples.
        m_window = new Queue<float>(windowLength);
        for (int i = 0; i < windowLength; i++)
        {
          m_window.Enqueue(0.0f);
        }
        m_sumSquared = 0.0f;
      }

      protected override float GetEnvelopeIn(float[] data, int index)
      {
        float result = 0.0f;
        float valueOut = m_window.Dequeue();
        float valueIn = data[index] * data[index];
        m_window.Enqueue(valueIn);

        m_sumSquared = m_sumSquared - valueOut + valueIn;
        // This zeroes the tiny or negative totals that float drift in the running sum can produce.
        // A negative total would make Sqrt return NaN.
        m_sumSquared = (m_sumSquared < float.Epsilon) ? 0.0f : m_sumSquared;

        // Count always equals windowLength, because each call dequeues one value and enqueues one.
        result = Mathf.Sqrt(m_sumSquared / m_window.Count);
        return result;
      }
    }

    private enum DetectionType
    {
      Peak,
      RootMeanSquare,
    }

    private enum ProcessType
    {
      Compressor,
      Limiter
    }
  }
}
