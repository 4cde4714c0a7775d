/*
 * Extension methods that convert int and float temperatures. Only an unchanged scale or Celsius to
 * Fahrenheit is handled; every other pair throws NotImplementedException.
 */
using System;

namespace WellbeingMobile.Core.Models
{
    public static class TemperatureExtension
    {
        public static int ConvertTemperature(this int aValue, TemperatureScale aTarget, TemperatureScale anOrigin=TemperatureScale.Celsius)
        {
            if(aTarget == anOrigin) 
            {
                return aValue;
            }

            if(anOrigin == TemperatureScale.Celsius)
            {
                if(aTarget == TemperatureScale.Farenheit)
                {
                    return ConvertCtoF(aValue);
                }
            }
            
            throw new NotImplementedException();
        }

        public static float ConvertTemperature(this float aValue, TemperatureScale aTarget, TemperatureScale anOrigin=TemperatureScale.Celsius)
        {
            if(aTarget == anOrigin) 
            {
                return aValue;
            }

            if(anOrigin == TemperatureScale.Celsius)
            {
                if(aTarget == TemperatureScale.Farenheit)
                {
                    return ConvertCtoF(aValue);
                }
            }
            
            throw new NotImplementedException();
        }

        /// <summary>
        /// Integer math truncates: 21 °C gives 189 / 5 = 37, so 69, and -1 gives -9 / 5 = -1, so
        /// 31.
        /// </summary>
        private static int ConvertCtoF(int aValue)
        {
            return 32 + (aValue * 9 / 5);
        }

        /// <summary>
        /// Float math keeps the fraction, so 21 gives 69.8.
        /// </summary>
        private static float ConvertCtoF(float aValue)
        {
            return 32 + (aValue * 9 / 5);
        }
    }
}
