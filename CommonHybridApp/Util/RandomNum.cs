/*
 * Calc returns a pseudo-random int from 1 through 9999.
 */
using System;
namespace CommonHybridApp.Util
{
    public class RandomNum
    {
        public RandomNum()
        {
        }

        public static int Calc()
        {
            return new Random().Next(1, 10000);
        }
    }
}
