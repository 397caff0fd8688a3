// Stand-in for the Energy Bar Toolkit: a bar's value and its renderer, drawing nothing.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueCurrent;
}

namespace EnergyBarToolkit
{
	public class EnergyBarRenderer : MonoBehaviour
	{
	}
}
