/*
 * Holds cubemap processing settings and a color buffer as plain data, with no behaviour of its
 * own.
 */
using UnityEngine;

public class LuxCubeProcessor {

	public Cubemap cubeMap;
	public bool HighestMipIsReflection = true;
	public bool TakeNewProbe;
	public GameObject probe;
    public float SpecularPower = 2048.0f;
	public ConvoModes ConvolutionMode;
	public bool PullHDR;

	private Color[] CubeMapColors;

}
