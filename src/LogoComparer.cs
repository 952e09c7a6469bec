/*
 * Checks whether the centre of a sampled video frame matches a reference logo. Initialize keeps an
 * OpenCV submat view of the centred, logo-sized region of the sampler Mat and binarizes the logo
 * texture once per initialization. VerifyLogo then binarizes whatever that view currently holds
 * and passes when enough pixels match. Later checks see new frames only through changes to that
 * same sampler Mat's data.
 */
using UnityEngine;
using OpenCVForUnity;
using System;
using UnityEngine.UI;

public class LogoComparer : MonoBehaviour {
	[SerializeField]
	private Texture2D _logoTexture;
	private Mat _targetLogoMat;
	private Mat _logoSamplerMat;
	private Mat _rawLogoSamplerSubmat;
	private Mat _processedLogoSampleSubmat;

	[SerializeField]
	private int _logoWidth;
	[SerializeField]
	private int _logoHeight;
	private int _logoTotalPixels;

	[Range(0.0f, 1.0f)]
    public float threshold;

	public bool initialized {get; private set;}

	public delegate void HandleLogoComparerInitialized();
	public HandleLogoComparerInitialized OnLogoComparerInitialized;

	public void Initialize(Mat logoSamplerMat) {
		int samplerWidth = logoSamplerMat.width();
		int samplerHeight = logoSamplerMat.height();
		// Skips the work only when this same sampler Mat was already used; a different Mat builds
		// everything again.
		if(initialized && _logoSamplerMat == logoSamplerMat) { //if we are re-initializing with a different Mat object, REINITIALIZE!!111
			return;
		}

		Validate(samplerWidth, samplerHeight);

		// Centres the region: a 100 by 50 logo in a 640 by 480 sampler starts at column 270 and
		// row 215.
		int subStartX = (samplerWidth - _logoWidth) / 2;
		int subStartY = (samplerHeight - _logoHeight) / 2;
		_logoSamplerMat = logoSamplerMat;
		_rawLogoSamplerSubmat = logoSamplerMat.submat(subStartY, subStartY+_logoHeight, subStartX, subStartX+_logoWidth);
		_logoTotalPixels = _logoWidth * _logoHeight;

		_targetLogoMat = new Mat(new Size(_logoWidth, _logoHeight), CvType.CV_8UC3); //need to convert this to something we can work with
        Utils.fastTexture2DToMat(_logoTexture, _targetLogoMat);
		using(Mat tempLogoColor = _targetLogoMat.clone()) {
			using (Mat tempEdgeIntensityMap = new Mat(new Size(_logoWidth, _logoHeight), CvType.CV_8UC1)) {
				Imgproc.cvtColor(_targetLogoMat, tempEdgeIntensityMap, Imgproc.COLOR_RGB2GRAY);

				_targetLogoMat.reshape(1);

				//binarize the grayscale image using Otsu's threshold
				Imgproc.threshold(tempEdgeIntensityMap, _targetLogoMat, 127, 255, Imgproc.THRESH_OTSU);
			}
		}

		_processedLogoSampleSubmat = new Mat(new Size(_logoWidth, _logoHeight), CvType.CV_8UC1);

		initialized = true;
		if(OnLogoComparerInitialized != null) {
			OnLogoComparerInitialized();
		}
	}

	private void Validate(int samplerWidth, int samplerHeight) {
		// Even sizes keep the centring offsets exact; the texture must match the declared size,
		// and the logo must fit inside the sampler.
		if(_logoWidth % 2 != 0 || _logoHeight % 2 != 0 || (samplerWidth % 2 != 0) || (samplerHeight % 2 != 0)) {
			throw new Exception("Logo and sampler width/height are not divisible by 2.");
		}
		
		if(_logoTexture.width != _logoWidth || _logoTexture.height != _logoHeight) {
			throw new Exception("Logo texture not the same as the specified size.");
		}
		
		if(_logoWidth > samplerWidth || _logoHeight > samplerHeight) {
			throw new Exception("Specifed logo size exceeds video sample resolution.");
		}
	}

	/// <summary>
	/// With THRESH_OTSU, OpenCV picks the cutoff from the histogram, so the 127 is not used and
	/// each pixel becomes 0 or 255, as in the reference. RGBA2GRAY expects a four-channel sampler.
	/// </summary>
	private void ProcessLogo() {
		using (Mat tempEdgeIntensityMap = new Mat(new Size(_logoWidth, _logoHeight), CvType.CV_8UC1)) {
			Imgproc.cvtColor(_rawLogoSamplerSubmat, tempEdgeIntensityMap, Imgproc.COLOR_RGBA2GRAY);
			Imgproc.threshold(tempEdgeIntensityMap, _processedLogoSampleSubmat, 127, 255, Imgproc.THRESH_OTSU);
		}
	}

	/// <summary>
	/// Returns false before Initialize. Otherwise it counts positions where both binary images
	/// agree, black or white: with 5000 logo pixels and threshold 0.8, at least 4000 must match.
	/// </summary>
	public bool VerifyLogo() {
		if(_rawLogoSamplerSubmat == null) {
			return false;
		}
		ProcessLogo();

        int numCountedPixels = 0;
		using (Mat destination = new Mat(_targetLogoMat.size(), _targetLogoMat.type())) {
            Core.compare(_processedLogoSampleSubmat, _targetLogoMat, destination, Core.CMP_EQ);
			numCountedPixels = Core.countNonZero(destination);
		}

		return numCountedPixels >= (threshold * _logoTotalPixels);
	}

	public void UpdateDebugTextureForLogo(RawImage displayImage) {
		CheckDebugTexture(displayImage);
		Utils.matToTexture2D(_targetLogoMat, displayImage.texture as Texture2D);
	}

	/// <summary>
	/// Without reprocessLogo, this shows the result of the last ProcessLogo call, made either by
	/// VerifyLogo or by an earlier reprocess.
	/// </summary>
	public void UpdateDebugTextureForCurrentLogo(RawImage displayImage, bool reprocessLogo) {
		if(reprocessLogo) {
			ProcessLogo();
		}
		CheckDebugTexture(displayImage);
		Utils.matToTexture2D(_processedLogoSampleSubmat, displayImage.texture as Texture2D);
	}

	/// <summary>
	/// Creates a logo-sized RGBA texture on first use, with point filtering so binary pixels stay
	/// sharp, and sizes the image to it.
	/// </summary>
	private void CheckDebugTexture(RawImage displayImage) {
		if(displayImage.texture == null) {
			Texture2D newLogoDebugTexture = new Texture2D(_logoWidth, _logoHeight, TextureFormat.RGBA32, false);
			newLogoDebugTexture.filterMode = FilterMode.Point;
			displayImage.texture = newLogoDebugTexture;
			displayImage.SetNativeSize();
		}
	}
}
