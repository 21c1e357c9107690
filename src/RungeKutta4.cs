using System;

public static class RungeKutta4
{
	/// <summary>
	/// One classic fourth-order Runge-Kutta step of dt for x'' = accel(x, v), updating x and v.
	/// </summary>
	public static void Integrate(ref float x, ref float v, float dt, Func<float, float, float> accel)
	{
		float k1x = v;
		float k1v = accel(x, v);
		float k2x = v + k1v * dt / 2;
		float k2v = accel(x + k1x * dt / 2, k2x);
		float k3x = v + k2v * dt / 2;
		float k3v = accel(x + k2x * dt / 2, k3x);
		float k4x = v + k3v * dt;
		float k4v = accel(x + k3x * dt, k4x);

		x += dt / 6 * (k1x + 2 * k2x + 2 * k3x + k4x);
		v += dt / 6 * (k1v + 2 * k2v + 2 * k3v + k4v);
	}
}
