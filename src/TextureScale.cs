/*
 * Resizes a Texture2D with point or bilinear sampling, splitting output rows across threads. It
 * also saves smaller PNG copies of images. ThreadedScale puts the source pixels, the output buffer
 * and the ratios into static fields that every worker reads, so two scales must not run at once.
 * Each worker counts itself done under a mutex, and the calling thread sleeps until the count
 * reaches the number of slices. Only then are the pixels written back.
 */
using System.Threading;
using System.IO;
using UnityEngine;

//this class is used to high quality resize when
// we can't get a camera set into high res mode
public class TextureScale {
	
	private static Color[] texColors;
	private static Color[] newColors;
	private static int w;
	private static float ratioX;
	private static float ratioY;
	private static int w2;
	/// <summary>
	/// Counts finished row slices and is reset to zero at the start of each scale.
	/// </summary>
	private static int finishCount;
	private static Mutex mutex;
	
	/* 
	 * i needed to be able to call point and bilinear on objects, because i cant save the static image for each version
	 * so i made a separate function for each version.
	 */
	public static void Point(Texture2D tex, int newWidth, int newHeight) {
		ThreadedScale(tex, newWidth, newHeight, false, null);
	}
	
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight, Texture2D output = null) {
		ThreadedScale(tex, newWidth, newHeight, true, output);
	}	
	
	private static void ThreadedScale(Texture2D tex, int newWidth, int newHeight, bool useBilinear, Texture2D output=null) {

		texColors = tex.GetPixels();
		newColors = new Color[newWidth*newHeight];
		if (useBilinear) {
			// Bilinear uses (width-1)/newWidth so that the +1 neighbour stays inside the row.
			// Example: width 5 to 8 gives 0.5, so x=7 maps to 3.5 and reads columns 3 and 4.
			ratioX = 1.0f / ((float)newWidth/(tex.width-1));
			ratioY = 1.0f / ((float)newHeight/(tex.height-1));
		}
		else {
			ratioX = ((float)tex.width)/newWidth;
			ratioY = ((float)tex.height)/newHeight;
		}
		w = tex.width;
		w2 = newWidth;
		// Example: newHeight 10 with 4 cores gives slice 2. Threads do rows 0–2, 2–4 and 4–6, and
		// this thread does 6–10, the remainder.
		var cores = Mathf.Min(SystemInfo.processorCount, newHeight);
		var slice = newHeight/cores;
		
		
		finishCount = 0;
		if (mutex == null) {
			mutex = new Mutex(false);
		}
		if (cores > 1) {
			int i = 0;
			for (i = 0; i < cores-1; i++) {
				ThreadData threadData = new ThreadData(slice * i, slice * (i + 1));
				ParameterizedThreadStart ts = useBilinear ? new ParameterizedThreadStart(BilinearScale) : new ParameterizedThreadStart(PointScale);
				Thread thread = new Thread(ts);
				thread.Start(threadData);
			}
			ThreadData td = new ThreadData(slice * i, newHeight);
			if (useBilinear) {
				BilinearScale(td);
			} else {
				PointScale(td);
			}
			// Waits for every slice, this thread's included, before newColors is read.
			while (finishCount < cores) {
				Thread.Sleep(1);
			}
		}
		else {
			ThreadData td = new ThreadData(0, newHeight);
			if (useBilinear) {
				BilinearScale(td);
			} else {
				PointScale(td);
			}
		}
		// Writes into output when one is given, and otherwise into the source texture itself,
		// resizing it first if its size differs.
		Texture2D result = (output != null) ? output : tex;
		if (result.width != newWidth || result.height != newHeight) {
			result.Resize(newWidth, newHeight);
		}
		result.SetPixels(newColors);
		result.Apply();		
	}	

	public static void BilinearScale (System.Object obj) {
		ThreadData threadData = (ThreadData) obj;
		for (var y = threadData.start; y < threadData.end; y++) {
			int yFloor = (int)Mathf.Floor(y * ratioY);
			var y1 = yFloor * w;
			var y2 = (yFloor+1) * w;
			var yw = y * w2;
			for (var x = 0; x < w2; x++) {
				int xFloor = (int)Mathf.Floor(x * ratioX);
				// The fractional part weights the left and right neighbours, and y*ratioY-yFloor
				// then blends the two rows.
				var xLerp = x * ratioX-xFloor;
				newColors[yw + x] = ColorLerpUnclamped(ColorLerpUnclamped(texColors[y1 + xFloor], texColors[y1 + xFloor + 1], xLerp),
					ColorLerpUnclamped(texColors[y2 + xFloor], texColors[y2 + xFloor + 1], xLerp), y*ratioY-yFloor);
			}
		}
		mutex.WaitOne();
		finishCount++;
		mutex.ReleaseMutex();
	}

	public static void PointScale (System.Object obj) {
		ThreadData threadData = (ThreadData) obj;
		for (var y = threadData.start; y < threadData.end; y++) {
			// Truncation picks the nearest lower source pixel. Example: width 4 to 2 gives ratio
			// 2, so x=1 reads column 2.
			var thisY = (int)(ratioY * y) * w;
			var yw = y * w2;
			for (var x = 0; x < w2; x++) {
				newColors[yw + x] = texColors[(int)(thisY + ratioX*x)];
			}
		}
		mutex.WaitOne();
		finishCount++;
		mutex.ReleaseMutex();
	}

	private static Color ColorLerpUnclamped(Color c1, Color c2, float value) {
		return new Color (c1.r + (c2.r - c1.r)*value, 
		                  c1.g + (c2.g - c1.g)*value, 
		                  c1.b + (c2.b - c1.b)*value, 
		                  c1.a + (c2.a - c1.a)*value);
	}
	
	
	/* 
	 * load image, resize, save in png format to destination.
	 */
	public static void SaveSmallerVersionOfImage(Texture2D input, string destinationFileName, float scaleFactor) {
		
		if (input == null)
		{
			return;
		}
		
		if (File.Exists(destinationFileName))
		{
			File.Delete(destinationFileName);
		}
	
		// A 0×0 texture is created here and passed to GpuTextureScale as the target for the scaled
		// image.
		Texture2D output = new Texture2D(0, 0, TextureFormat.RGB24, false);
				GpuTextureScale.scale(input,
						Mathf.RoundToInt(input.width / scaleFactor),
						Mathf.RoundToInt(input.height / scaleFactor),
						FilterMode.Bilinear,
						output);
		System.IO.File.WriteAllBytes(destinationFileName, output.EncodeToPNG());
		Object.Destroy(output);

	}
	
	
	/* 
	 * load image, resize, save in png format to destination.
	 */
	public static void SaveSmallerVersionOfImage(string sourceFileName, string destinationFileName, float scaleFactor) {
	
		if (File.Exists(sourceFileName))
		{
			
			if (File.Exists(destinationFileName))
			{
				File.Delete(destinationFileName);
			}
			
			byte[] fileData = File.ReadAllBytes(sourceFileName);
			Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
			texture.LoadImage(fileData);
			
			Debug.LogWarning("before scaling down. width: "+texture.width+" height: "+texture.height+" byte data length: "+fileData.Length);
			TextureScale.Bilinear(
							texture,
			           Mathf.FloorToInt(texture.width / scaleFactor),
			           Mathf.FloorToInt(texture.height / scaleFactor)
			);
			fileData = texture.EncodeToPNG();
			File.WriteAllBytes(destinationFileName, fileData);
			Object.Destroy(texture);
			Debug.LogWarning("AFTER scaling down. widht: "+texture.width+" height: "+texture.height+" byte data length: "+fileData.Length);
		}
		else
		{
			Debug.LogWarning("COULDN'T FIND FILE TO SAVE SMALLER SIZE OF: " + sourceFileName);
		}
	
	}
	
	/// <summary>
	/// Holds a row range that starts inclusive and ends exclusive.
	/// </summary>
	public class ThreadData {
		public int start;
		public int end;
		public ThreadData(int s, int e) {
			start = s;
			end = e;
		}
	}	
}
