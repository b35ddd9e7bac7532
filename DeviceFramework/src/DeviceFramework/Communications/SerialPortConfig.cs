/*
 * Holds serial-port settings with the channel they belong to, builds a System.IO.Ports.SerialPort
 * from them and copies them through Clone. CreateSerialPort passes on only the port name, line
 * settings, handshake and the two timeouts. Channel and SilenceIntervalToFlush stay on the config
 * for its callers.
 */
using DeviceFramework.CommonTypes;
using System;
using System.IO.Ports;

namespace DeviceFramework.Communications
{
    public class SerialPortConfig : ICloneable
    {
        public CommunicationChannel Channel
        {
            get;
            set;
        }

        public string PortName
        {
            get;
            set;
        }

        public int BaudRate
        {
            get;
            set;
        }

        public int DataBits
        {
            get;
            set;
        }

        public StopBits StopBits
        {
            get;
            set;
        }

        public Parity Parity
        {
            get;
            set;
        }

        public Handshake Handshake
        {
            get;
            set;
        }

        // 0.5s in milliseconds.
        private int _dataWriteTimeout = 500;

        /// <summary>
        /// Milliseconds, 500 unless set; CreateSerialPort uses it as the port's WriteTimeout.
        /// </summary>
        public int DataWriteTimeout
        {
            get
            {
                return _dataWriteTimeout;
            }
            set
            {
                _dataWriteTimeout = value;
            }
        }

        /// <summary>
        /// Stays 0 unless set, and becomes the port's ReadTimeout unchanged.
        /// </summary>
        public int DataReadTimeout
        {
            get;
            set;
        }

        public int SilenceIntervalToFlush
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a new, unopened port that the caller opens and disposes. PortName, BaudRate and
        /// DataBits need real values first, since SerialPort's setters reject null, zero and data
        /// bits outside 5 to 8.
        /// </summary>
        public SerialPort CreateSerialPort()
        {
            return new SerialPort
            {
                PortName = this.PortName,
                BaudRate = this.BaudRate,
                DataBits = this.DataBits,
                StopBits = this.StopBits,
                Parity = this.Parity,
                Handshake = this.Handshake,
                ReadTimeout = this.DataReadTimeout,
                WriteTimeout = this.DataWriteTimeout,
            };
        }

        public object Clone()
        {
            // The clone shares the same Channel instance; the other members are values or strings
            // copied as they are.
            SerialPortConfig clonedConfig = new SerialPortConfig()
            {
                Channel = this.Channel,
                PortName = this.PortName,
                BaudRate = this.BaudRate,
                DataBits = this.DataBits,
                StopBits = this.StopBits,
                Parity = this.Parity,
                Handshake = this.Handshake,
                DataWriteTimeout = this.DataWriteTimeout,
                DataReadTimeout = this.DataReadTimeout,
                SilenceIntervalToFlush = this.SilenceIntervalToFlush,
            };

            return clonedConfig;
        }
    }
}
