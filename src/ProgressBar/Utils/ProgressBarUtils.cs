using UnityEngine;

namespace ProgressBar.Utils {
	/// <summary>
	/// OnComplete trigger event. This event fires when the progress bar
	/// has reached its destined value.
	/// </summary>
	[System.Serializable]
	public class OnCompleteEvent : UnityEngine.Events.UnityEvent{}

	/// <summary>
	/// FillerPropert : contains informations the UI Progress Bar filler image.
	/// </summary>
	public class FillerProperty {
		/// <summary>
		/// The max width of the filler image in pixel.
		/// </summary>
		public float MaxWidth;
		/// <summary>
		/// The minimum width of the filler image in pixels.
		/// </summary>
		public float MinWidth;

		/// <summary>
		/// Arguments are in the order minimum, then maximum.
		/// </summary>
		public FillerProperty(float Min, float Max) {
			MinWidth = Min;
			MaxWidth = Max;
		}
	}

	/// <summary>
	/// Progress value.
	/// This class purpos is to ease maths calculation for the progress bar.
	/// </summary>
	public class ProgressValue {
		private float m_Value = 0;
		private float m_MaxValue = 0;

		/// <summary>
		/// value and MaxValue share one unit. A MaxValue of zero makes Normalized infinite or NaN
		/// rather than throwing.
		/// </summary>
		public ProgressValue(float value, float MaxValue) {
			m_Value = value;
			m_MaxValue = MaxValue;
		}

		public void Set(float newValue) {
			m_Value = newValue;
		}

		public float AsFloat { get { return m_Value; } }
		public int AsInt { get { return (int)m_Value; } }
		/// <summary>
		/// A value of 30 with a maximum of 120 gives 0.25, and 25 as a percent.
		/// </summary>
		public float Normalized { get {
				return m_Value / m_MaxValue;
		} }
		public float PercentAsFloat { get { return Normalized * 100f; } }
		/// <summary>
		/// This truncates rather than rounds, so 24.9 gives 24, still typed as float.
		/// </summary>
		public float PercentAsInt { get { return (int)PercentAsFloat; } }
	}

	public interface IIncrementable {
		void IncrementValue(float inc);
	}

	public interface IDecrementable {
		void DecrementValue(float dec);
	}
}
