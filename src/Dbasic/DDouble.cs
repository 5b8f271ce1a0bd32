/*
 * Wraps a double so that x * new DDouble(y) computes x raised to y.
 */
using System;
namespace Dbasic
{
	public struct DDouble
	{
		double d;
		public DDouble(double d)
		{
			this.d = d;
		}
		public static double operator*(double a ,DDouble b)
		{
			return Math.Pow(a,b);
		}
		public static implicit operator double(DDouble m)
		{
			return m.d;
		}
	}
}
