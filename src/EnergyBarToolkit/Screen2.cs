using UnityEngine;


namespace EnergyBarToolkit
{
	/// <summary>
	/// Part of EnergyBarToolkit core
	/// </summary>
	public class Screen2
	{
		/// <summary>
		/// Gets the width of the current screen resolution, in pixels
		/// </summary>
		public static int width { get { return Screen.width; } }

		/// <summary>
		/// Gets the height of the current screen resolution, in pixels
		/// </summary>
		public static int height { get { return Screen.height; } }
	}
}
