using System;
using UnityEngine;
using UnityServer.IO;
using UnityServer.Util.Logging;
using Object = System.Object;

namespace UnityServer.Devices
{
    /// <summary>
    /// This class represents a touch enabled device comprising of an accelerometer
    /// and touch sensitive surface.
    /// </summary>
    public class TouchDevice : AbstractDevice
    {
        /// <summary>
        /// Channel number for the acceleration.
        /// </summary>
        protected static int ACCELERATION_CHANNEL = 1;

        /// <summary>
        /// Channel number for the touches.
        /// </summary>
        protected static int TOUCH_CHANNEL = 2;

        /// <summary>
        /// Channel number for message data.
        /// </summary>			
        protected static int MESSAGE_CHANNEL = 3;

        /// <summary>
        /// The current accelerometer values.
        /// </summary>
        /// <returns>the current acceleration of this device.</returns>
        protected Vector3 M_acceleration;

        /// <summary>
        /// The current states of the touches.
        /// </summary>
        protected TouchState[] M_touches;
		/// <summary>
		/// Assigned only in CreateMessageChannel and stays null until CreateChannels runs with a
		/// non-null address.
		/// </summary>
		protected MessageChannel messageChannel;

        /// <summary>
        /// The touch manager holding the current touches.
        /// </summary>
        protected ITouchManager touchManager;

        /// <summary>
        /// An object used to lock access to the touches and number of touches.
        /// </summary>
        public static object touchLocker = new object();

        /// <summary>
        /// Leaves touchManager unset, so TouchManager must be assigned before touchCount or touches
        /// are used.
        /// </summary>
        public TouchDevice()
        {
        }

        public TouchDevice(string deviceName, string deviceId) : base(deviceName, deviceId)
        {
            // Each named device starts with its own DefaultTouchManager. Replace it through
            // TouchManager, which takes the touch lock.
            TouchManager = new DefaultTouchManager();
        }
		
		/// <summary>
        /// This method sends a message to the Game that has a target address which is of this device.
        /// </summary>
        /// <param name="method">
        /// Specifies the name of the method within the Game to be invoked.
        /// </param>
        public void SendMessage(String method)
        {
            SendMessage(method, null, null);
        }

        /// <summary>
        /// This method sends a message to the Game that has a target address which is of this device.
        /// </summary>
        /// <param name="method">
        /// Specifies the name of the method within the Game to be invoked.
        /// </param>
        /// <param name="paramsList">
        /// List of parameters to be sent and used with the method invoked.
        /// </param>
        public void SendMessage(String method, params Object[] paramsList)
        {
            // The params array is passed on as the parameter list, with no responder.
            SendMessage(method, null, paramsList);
        }

        /// <summary>
        /// This method sends a message to the Game that has a target address which is of this device.
        /// </summary>
        /// <param name="method">
        /// Specifies the name of the method within the Game to be invoked.
        /// </param>
        /// <param name="responder">
        /// Status Update enabler for messages.
        /// </param>
        /// <param name="paramsList">
        /// List of parameters to be sent and used with the method invoked.
        /// </param>
        public void SendMessage(String method, Responder responder, params Object[] paramsList)
        {
            if (connectionState == ConnectionState.CONNECTED)
            {
                messageChannel.Call(method, responder, paramsList);
            }
        }
		
        /**
     * This method is used by network discovery to create the channels that are required by the device.
     */

        public override void CreateChannels(BMAddress remoteAddress)
        {
            // A null address creates no channels and also skips the base call.
            if (remoteAddress != null)
            {
                // The base channels are set up before the three device channels are added.
                base.CreateChannels(remoteAddress);
                logger.Debug("Create channels for address: " + remoteAddress.ToString());
                CreateAccelerationChannel(remoteAddress);
                CreateTouchChannel(remoteAddress);
                CreateMessageChannel(remoteAddress);
            }
        }

        protected void CreateAccelerationChannel(BMAddress remoteAddress)
        {
            var accConnection = new AccelerationChannel(ACCELERATION_CHANNEL);
            accConnection.AccelerationReceived += AccelerationReceived;
            AddChannel(accConnection);
        }

        protected void CreateTouchChannel(BMAddress remoteAddress)
        {
            var touchConnection = new TouchConnection(TOUCH_CHANNEL);
            touchConnection.TouchReceived += TouchReceived;
            AddChannel(touchConnection);
        }

        /**
     * Creates a channel that will be used for sending and receiving messages.
     * @param The remote address of the message channel.
     */

        protected void CreateMessageChannel(BMAddress remoteAddress)
        {
			// Also kept in a field so that Client can reach it later.
			messageChannel = new MessageChannel(MESSAGE_CHANNEL);
			AddChannel(messageChannel);
        }
		
		public event AccelerometerChangedEventHandler AccelerationChanged;
		
		
		public void AccelerationReceived(Object sender, AccelerationChangedEventArgs e)
		{
			// Stored before the event is raised so handlers that read acceleration get this
			// sample.
			M_acceleration = e.AccelerationState.ToVector3();
			
			// Message to consumer.
			if (AccelerationChanged != null)
	        { 
	            AccelerationChanged(this, e);
	        }
		}
		
		public event TouchChangedEventHandler TouchChanged;
		
		public void TouchReceived(Object sender, TouchChangedEventArgs e)
		{
			// touchLocker is static, so every TouchDevice shares this one lock, and touchCount,
			// touches and TouchManager all wait on it.
			lock (touchLocker)
	        {
	            // The array from the event is kept by reference, not copied.
	            touchManager.touches = e.TouchSet.Touches;
	        }
			
			// Message to consumer.
	        if (TouchChanged != null)
	        { 
	            TouchChanged(this, e);
	        }
		}

        /// <summary>
        /// Returns the current acceleration of this device.
        /// </summary>
        /// <returns>Returns the current acceleration of this device.</returns>
        public Vector3 acceleration
        {
            get { return this.M_acceleration; }
        }

        /// <summary>
        /// Returns the number of touch objects currently on the device.
        /// </summary>
        public int touchCount
        {
            get
            {
                lock (touchLocker)
                {
                    // A null touch array counts as zero touches.
                    if (touchManager.touches != null)
                    {
                        return touchManager.touches.Length;
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns all of the touches currently on the device.
        /// </summary>
        public TouchState[] touches
        {
            get
            {
                lock (touchLocker)
                {
                    // Returns the stored array itself, not a copy, and touchCount treats a null
                    // array as zero touches.
                    return touchManager.touches;
                }
            }
        }

        /// <summary>
        /// Gets the touch manager.
        /// </summary>
        /// <value>The touch manager.</value>
        public ITouchManager TouchManager
        {
            get
            {
                lock (touchLocker)
                {
                    return this.touchManager;
                }
            }
            set
            {
                lock (touchLocker)
                {
                    this.touchManager = value;
                }
            }
        }
		
		public Object Client
		{
			set
			{
				// Requires CreateChannels to have run with a non-null address, because
				// messageChannel is set only there.
				messageChannel.Client = value;
			}
		}
    }
}
