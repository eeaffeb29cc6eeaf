/*
 * Holds one reader connection choice, made of a port name, an internal model name and a display
 * model name, and builds two labels from it. Each label falls back to the port text alone when its
 * model text is empty.
 */
using System.ComponentModel;

namespace SoftMaxPro.ViewController
{
    public class Instrument
    {
        public string PortName { get; set; }
        public string ModelName { get; set; }
        public string DisplayName { get; set; }

        public Instrument(string portName, string modelName, string modelDisplayName)
        {
            ModelName = modelName;
            PortName = portName;
            DisplayName = modelDisplayName;
        }

        /// <summary>
        /// For example, port COM3 with model M2 gives COM3 : M2, an empty port gives M2, and a null
        /// model gives just COM3.
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(ModelName))
                {
                    return PortName;
                }

                return string.IsNullOrEmpty(PortName) ? ModelName : PortName + " : " + ModelName;
            }
        }
        
        public string ModelDisplayName
        {
            get
            {                
                if (string.IsNullOrEmpty(DisplayName))
                {
                    return PortName;
                }

                return string.IsNullOrEmpty(PortName) ? DisplayName : PortName + " : " + DisplayName;
            }
        }

    }
}
