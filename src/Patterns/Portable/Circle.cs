/*
 * Places points on a horizontal circle around the origin, with the angle given in degrees.
 */
using UnityEngine;

namespace Patterns.Portable
{
    public class Circle
    {
        float _angle;
        float _radius;
		public Circle(){}
        
        public static Vector3 CalculatePossitionXZ(float angle, float radius, float heightFactor = 0)
        {
            angle *= Mathf.Deg2Rad;
            // Dividing the height by the radius and then scaling by it cancels out, so y equals
            // heightFactor; angle 90 with radius 2 gives about (0, heightFactor, 2).
            return new Vector3(Mathf.Cos(angle), heightFactor / radius, Mathf.Sin(angle)) * radius;
        }
        
        public static Vector3 CalculatePossition(float angle, float radius, float heightFactor = 0)
        {
            angle *= Mathf.Deg2Rad;
            return new Vector3(Mathf.Cos(angle), heightFactor / radius, Mathf.Sin(angle)) * radius;
        }
    }
}
