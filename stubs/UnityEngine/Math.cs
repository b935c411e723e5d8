// Stand-in for the Unity 4 engine's maths types (Vector2, Vector3, Quaternion, Rect, Color,
// Bounds, Mathf, Random): the members that the game's scripts call, with the engine's meaning.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt( sqrMagnitude ); } }

		/// <summary>
		/// Zero for a vector shorter than 1e-5, as in Unity.
		/// </summary>
		public Vector2 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator -( Vector2 a ) { return new Vector2( -a.x, -a.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static Vector2 operator *( float d, Vector2 a ) { return new Vector2( a.x * d, a.y * d ); }
		public static Vector2 operator /( Vector2 a, float d ) { return new Vector2( a.x / d, a.y / d ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1})", x, y ); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public Vector3( float x, float y ) : this( x, y, 0 ) { }

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 left { get { return new Vector3( -1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }

		public void Set( float newX, float newY, float newZ ) { x = newX; y = newY; z = newZ; }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
		public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", x, y, z ); }
	}

	/// <summary>
	/// A rotation; Euler angles in degrees, applied z first, then x, then y, as in Unity.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		static Quaternion AngleAxis( float degrees, float ax, float ay, float az )
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin( half );
			return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( half ) );
		}

		public static Quaternion Euler( float x, float y, float z )
		{
			return AngleAxis( y, 0, 1, 0 ) * AngleAxis( x, 1, 0, 0 ) * AngleAxis( z, 0, 0, 1 );
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public Vector3 eulerAngles
		{
			get
			{
				// Read off the rotation matrix of Ry * Rx * Rz.
				double m12 = 2 * (y * z - w * x);
				double angleX = Math.Asin( Math.Max( -1.0, Math.Min( 1.0, -m12 ) ) );
				double angleY, angleZ;
				if ( Math.Abs( m12 ) < 0.9999999 )
				{
					angleY = Math.Atan2( 2 * (x * z + w * y), 1 - 2 * (x * x + y * y) );
					angleZ = Math.Atan2( 2 * (x * y + w * z), 1 - 2 * (x * x + z * z) );
				}
				else
				{
					angleY = Math.Atan2( -2 * (x * z - w * y), 1 - 2 * (y * y + z * z) );
					angleZ = 0;
				}
				return new Vector3( Degrees( angleX ), Degrees( angleY ), Degrees( angleZ ) );
			}
			set { this = Euler( value.x, value.y, value.z ); }
		}

		static float Degrees( double radians )
		{
			double degrees = radians * 180.0 / Math.PI;
			return (float)(degrees < 0 ? degrees + 360.0 : degrees);
		}

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion( a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			                       a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			                       a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			                       a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Quaternion r = q * new Quaternion( v.x, v.y, v.z, 0 ) * Inverse( q );
			return new Vector3( r.x, r.y, r.z );
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float xMax { get { return x + width; } }
		public float yMin { get { return y; } }
		public float yMax { get { return y + height; } }

		public bool Contains( Vector2 point )
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
		/// <summary>
		/// This stub compares each channel exactly. In Unity, Color equality also counts two colors
		/// as equal when their difference is tiny.
		/// </summary>
		public static bool operator ==( Color c1, Color c2 ) { return c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a; }
		public static bool operator !=( Color c1, Color c2 ) { return !(c1 == c2); }
		public override bool Equals( object other ) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds( Vector3 center, Vector3 size ) { this.center = center; extents = size * 0.5f; }

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects( Bounds other )
		{
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y && min.z <= other.max.z && max.z >= other.min.z;
		}
	}

	public static class Mathf
	{
		public static float Lerp( float a, float b, float t ) { return a + (b - a) * Clamp01( t ); }
		public static float Clamp( float value, float min, float max ) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01( float value ) { return Clamp( value, 0, 1 ); }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Tan( float f ) { return (float)Math.Tan( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }

		public static bool Approximately( float a, float b )
		{
			return Math.Abs( b - a ) < Math.Max( 1e-6f * Math.Max( Math.Abs( a ), Math.Abs( b ) ), float.Epsilon * 8 );
		}
	}

	/// <summary>
	/// Unity's random numbers; setting seed makes them repeat.
	/// </summary>
	public static class Random
	{
		static System.Random s_random = new System.Random();
		static int s_seed;

		public static int seed
		{
			get { return s_seed; }
			set { s_seed = value; s_random = new System.Random( value ); }
		}

		/// <summary>
		/// max is excluded.
		/// </summary>
		public static int Range( int min, int max ) { return max > min ? s_random.Next( min, max ) : min; }

		/// <summary>
		/// Both ends included.
		/// </summary>
		public static float Range( float min, float max ) { return min + (float)s_random.NextDouble() * (max - min); }
	}
}
