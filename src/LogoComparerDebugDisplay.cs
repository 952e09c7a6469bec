/*
 * Shows two logo debug images from a LogoComparer: the reference logo once, when the comparer
 * signals initialization, and the current logo every frame once its initialized flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoComparerDebugDisplay : MonoBehaviour
{
    [SerializeField]
    private RawImage _logoDisplay;
    [SerializeField]
    private RawImage _currentLogoDisplay;
    [SerializeField]
    private LogoComparer _comparer;

    private void OnEnable()
    {
        _comparer.OnLogoComparerInitialized += HandleLogoComparerInitialized;
    }

    private void OnDisable()
    {
        _comparer.OnLogoComparerInitialized -= HandleLogoComparerInitialized;
    }

    private void HandleLogoComparerInitialized()
    {
        _comparer.UpdateDebugTextureForLogo(_logoDisplay);
    }

    private void Update()
    {
        // Skips frames before the comparer is ready.
        if (!_comparer.initialized) { return; }
        _comparer.UpdateDebugTextureForCurrentLogo(_currentLogoDisplay, false);
    }
}
