// Stand-in for Vuforia's camera and engine start-up (VuforiaBehaviour, VuforiaManager, CameraDevice):
// state flags only, no camera. The instances are created lazily, so clearing the statics resets them.
using UnityEngine;

namespace Vuforia
{
	public class VuforiaBehaviour : MonoBehaviour
	{
	}

	public class VuforiaManager
	{
		static VuforiaManager instance;

		public static VuforiaManager Instance
		{
			get { return instance ?? (instance = new VuforiaManager()); }
		}

		public bool Initialized { get; private set; }

		/// <summary>Host entry (with Engine.Reset): forgets the engine, camera and tracker state.</summary>
		public static void ResetAll()
		{
			instance = null;
			CameraDevice.instance = null;
			TrackerManager.instance = null;
		}

		public void Init()
		{
			this.Initialized = true;
		}

		public void Deinit()
		{
			this.Initialized = false;
		}
	}

	public class CameraDevice
	{
		public enum FocusMode
		{
			FOCUS_MODE_TRIGGERAUTO,
			FOCUS_MODE_CONTINUOUSAUTO,
		}

		public enum CameraDirection
		{
			CAMERA_DEFAULT,
		}

		internal static CameraDevice instance;

		public static CameraDevice Instance
		{
			get { return instance ?? (instance = new CameraDevice()); }
		}

		/// <summary>True between Start and Stop / Deinit.</summary>
		public bool IsActive { get; private set; }

		bool initialized;

		public bool Init(CameraDirection direction)
		{
			this.initialized = true;
			return true;
		}

		/// <summary>Fails on a camera that is not initialised.</summary>
		public bool Start()
		{
			this.IsActive = this.initialized;
			return this.initialized;
		}

		public bool Stop()
		{
			this.IsActive = false;
			return true;
		}

		public bool Deinit()
		{
			this.IsActive = false;
			this.initialized = false;
			return true;
		}

		/// <summary>Every mode is supported.</summary>
		public bool SetFocusMode(FocusMode mode)
		{
			return true;
		}
	}
}
