/*
 * Extension methods on Unity colors, chiefly converting RGB into hue in degrees, saturation and
 * value packed into a Vector3 as x, y and z.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static Vector4 ColorToVector(this Color c){
		return new Vector4 (c.r, c.g, c.b, c.a);
	}

	// Returns Color Value in HSV Format
	public static Vector3 ColorToHSV(this Color color)
	{
		Vector3 hsv = new Vector3();
		// "Value" is the greatest amount of color on the color scale R,G and B
		float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
		float max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
		float delta = max - min;
		
		//set the value (V)
		hsv.z = max ;
		//black (or close to)
		if (Mathf.Approximately(max, 0)) {
			hsv.y = 0; //no saturation
			hsv.x = -1; // ? undefined               
			return hsv;
		} 
		//saturation (S)
		hsv.y = delta / max;
		
		
		// grays - there is no hue value
		if (Mathf.Approximately(min, max)) {
			hsv.z = max; //value
			hsv.y = 0; //no saturation
			hsv.x = -1; // ? undefined               
			return hsv;
		}     
		
		// Hue
		if (color.r == max) {
			hsv.x = (color.g - color.b) / delta;
		} else if (color.g == max) {
			hsv.x = 2 + (color.b - color.r) / delta;
		} else {
			hsv.x = 4 + (color.r - color.g) / delta;
		}
		
		// convert hue to degrees
		hsv.x = hsv.x * 60;
		
		// Only the red sector goes negative, e.g. (1, 0, 0.5) gives -0.5*60 = -30, wrapped to 330.
		if (hsv.x < 0) {
			hsv.x = hsv.x + 360;
		}
		
		return hsv;      
	}
}
