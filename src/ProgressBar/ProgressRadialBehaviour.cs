/*
 * Drives a radial fill and optional percentage text: callers set a target m_Value between 0 and 1,
 * and each frame TransitoryValue moves toward it at ProgressSpeed per second. The fill follows
 * TransitoryValue, and the completion event can fire once the shown value reaches 1.
 */
using ProgressBar.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ProgressBar {
	public class ProgressRadialBehaviour : MonoBehaviour, IIncrementable, IDecrementable {
		UITexture m_Fill;

		public float m_Value;

		[SerializeField]
		private Text m_AttachedText;
		//------这两个变量用于加载进度条
		public float ProgressSpeed;
		public bool TriggerOnComplete;

		[SerializeField]
		private OnCompleteEvent OnCompleteMethods;

		public float Value {
			get { return Mathf.Round (m_Value * 100); }
			set { SetFillerSizeAsPercentage (value); }
		}

		public float TransitoryValue { get; private set;}

		public bool isDone {
			get { return m_Value == 1.0f; }
		}

		public bool isPaused {
			get { return TransitoryValue == m_Value; }
		}

		private void Start() {
			m_Fill = GetComponent<UITexture> ();

			m_Value = 0;
			SetFillerSize (0);
		}

		private void Update() {
			if (TransitoryValue != m_Value) {
				float Delta = m_Value - TransitoryValue;
				if (Delta > 0) {
					// Example: ProgressSpeed 0.5 at 50 frames per second steps 0.01 a frame, so 0
					// to 0.5 takes one second; the overshoot check snaps it onto the target.
					TransitoryValue += ProgressSpeed * Time.deltaTime;
					if (TransitoryValue >= m_Value) {
						TransitoryValue = m_Value;
					}
				} else if (Delta < 0) {
					TransitoryValue -= ProgressSpeed * Time.deltaTime; 
					if (TransitoryValue <= m_Value) {
						TransitoryValue = m_Value;
					}
				}

				if (TransitoryValue >= 1.0f)
					TransitoryValue = 1.0f;
				else if (TransitoryValue < 0.0f)
					TransitoryValue = 0.0f;
				
				SetFillerSize(TransitoryValue); //改变填充数值

				// Checked inside the changed-value block, so the event fires on the single frame
				// the display reaches a target of exactly 1.
				if (TriggerOnComplete && isPaused && isDone)
					OnComplete();
			}
		}

		public void SetFillerSize(float fill) {
			if (m_AttachedText) {
				m_AttachedText.text = 
					Mathf.RoundToInt (fill * 100).ToString () + " %";
			}

			if (m_Fill != null) {
				m_Fill.fillAmount = fill;
			}
		}


		public void SetFillerSizeAsPercentage(float Percent) {
			// Input is a percent: 150 becomes 1.5 and is clamped to 1.
			m_Value = Percent / 100;

			if (m_Value < 0)
				m_Value = 0;
			else if (m_Value > 1) {
				m_Value = 1;
				
			}
		}

		public void OnComplete() {
			OnCompleteMethods.Invoke ();
		}

		public void IncrementValue(float inc) {
			m_Value += inc / 100;

			if (m_Value > 1) {
				m_Value = 1;
			}
		}

		public void DecrementValue(float dec) {
			m_Value -= dec / 100;

			if (m_Value < 0) {
				m_Value = 0;
			}
		}
	}

}
