/*
 * Writes FPSMeter samples to a CSV file whose name starts with the launch timestamp. Samples go
 * into one of two 64-slot buffers that alternate. When a buffer fills, it becomes the write
 * buffer, the other starts filling, and the full one is appended asynchronously 0.1 seconds later.
 * A meter reset flushes the partly filled buffer asynchronously. Destruction flushes the current
 * buffer synchronously.
 */
using UnityEngine;
using System;
using BridaFen.Storage;

namespace BridaFen.Utils.FPS {
	public class FPSLog : MonoBehaviour {
		const string FPS_LOG = "FPS.csv";
		const int BUFFER_LIMIT = 64;

		float _currentFPS;
		float[] _buffer1 = new float[BUFFER_LIMIT];
		float[] _buffer2 = new float[BUFFER_LIMIT];
		float[] _currentBuffer;
		float[] _writeLogBuffer;
		int index;
		string filePrefix;

		void Awake() {
			// This must run before subscribing, so the first sample already has _buffer1 to land
			// in.
			switchBuffer();

			filePrefix = string.Format("{0:yyyyddMM_hhmmss}", DateTime.Now);
			FPSMeter.instance.onFPSUpdate += onFPSUpdate;
			FPSMeter.instance.onFPSReset += onFPSReset;
		}

		void OnDestroy() {
			FPSMeter.instance.onFPSUpdate -= onFPSUpdate;
			FPSMeter.instance.onFPSReset -= onFPSReset;

			// Clearing the unfilled tail turns leftovers from an earlier round into zeros, which
			// generateLog skips.
			Array.Clear(_currentBuffer, index, BUFFER_LIMIT - index);
			_writeLogBuffer = _currentBuffer;
			string logString = generateLog();
			FileStorage.AppendAutoFile(filePrefix + FPS_LOG, logString, false);
		}

		void onFPSUpdate() {
			// When the 64th sample lands at index 63, index becomes 64 and the buffer swaps.
			_currentBuffer[index++] = FPSMeter.CurrentFPS;
			if (index >= BUFFER_LIMIT) {
				_writeLogBuffer = _currentBuffer;
				switchBuffer();
				index = 0;
				Invoke("writeBuffer", 0.1f);
			}
		}

		void onFPSReset() {
			Array.Clear(_currentBuffer, index, BUFFER_LIMIT - index);
			_writeLogBuffer = _currentBuffer;
			switchBuffer();
			index = 0;

			string logString = generateLog();
			FileStorage.AppendAutoFileAsync(filePrefix + FPS_LOG, logString, true);
		}

		void writeBuffer() {
			string logString = generateLog();
			FileStorage.AppendAutoFileAsync(filePrefix + FPS_LOG, logString, false);
		}

		string generateLog() {
			string logString = string.Empty;
			for (int i = 0; i < _writeLogBuffer.Length; ++i) {
				// Zero marks an unused slot, so a real reading of exactly 0 would also be left
				// out.
				if (_writeLogBuffer[i] == 0f) {
					continue;
				}

				logString += string.Format("{0:#.##},", _writeLogBuffer[i]);
			}
			return logString;
		}

		void switchBuffer() {
			// _currentBuffer is null only on the first call, from Awake.
			if (_currentBuffer == null) {
				_currentBuffer = _buffer1;
			} else if (_currentBuffer == _buffer1) {
				_currentBuffer = _buffer2;
			} else if (_currentBuffer == _buffer2) {
				_currentBuffer = _buffer1;
			}
		}
	}
}
