using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Threading;
using CydaLor.Connection;
using CydaLor.CommService;
using CydaLor.Frame;
using CydaLor.Internal;

namespace CydaLor
{
   /// <summary>
   /// Wraps one device or submodule. Every request carries SubModuleID, and all traffic goes
   /// through ComSvc on ClientConnection. Calls block the calling thread until a response arrives
   /// or the timeout expires.
   /// </summary>
   public class GartaroNode
   {
      /// <summary>
      /// Magic value needed to execute the factory reset on the device
      /// </summary>
      private const UInt32 FactoryResetMagic = 0x2C0FFEE;

      /// <summary>
      /// The subModuleID of the head-module (device without submodules)
      /// </summary>
      public const byte SubmodIdHeadNode = 0;

      /// <summary>
      /// The ID of this Device
      /// </summary>
      public NodeId Id;

      /// <summary>
      /// The connection used to communicate with the Device
      /// </summary>
      public IConnection ClientConnection { get; }

      /// <summary>
      /// The submodule ID used for communication with the Device
      /// </summary>
      public byte SubModuleID { get; set; }

      /// <summary>
      /// Am Device without submodules has the subModuleId 0
      /// </summary>
      public bool IsHeadNode => SubModuleID == SubmodIdHeadNode;

      /// <summary>
      /// Number of retries before throwing a timeout exception
      /// </summary>
      public uint BusyRetries { get; set; } = 20;

      /// <summary>
      /// timeout that will be used when waiting for an answer from server
      /// </summary>
      public uint ResponseTimeout { get; set; } = 5000;

      internal readonly ComService                ComSvc;
      private readonly  NotificationHandler       NotificationHandler;
      private           bool                      isConnected;
      public            ConcurrentQueue<GartaroNotification> NotificationEvents                     = new ConcurrentQueue<GartaroNotification>();
      /// <summary>
      /// Forwards directly to the handler's WaitTimeout, with no separate stored value.
      /// </summary>
      public            int                      NotificationPollingInterval
                                                                { get => NotificationHandler.WaitTimeout;
                                                                  set => NotificationHandler.WaitTimeout = value; }
      internal          bool                      UserCreated { get; set; } = true;

      /// <summary>
      /// All submodules connected to this device.
      /// For devices which don't support submodules this list contains only a reference to this device.
      /// </summary>
      public SubModuleList SubModules { get; }

      internal delegate void NotificationAvailable();

      internal event NotificationAvailable OnNotificationEvent;

      public GartaroNode(IConnection connection) : this(connection, SubmodIdHeadNode) { }

      /// <summary>
      /// Each node built this way gets its own ComService on the given connection.
      /// </summary>
      public GartaroNode(IConnection connection, byte subModuleId) : this(connection, subModuleId, new ComService(connection)) { }

      /// <summary>
      /// Create a new GartaroNode object to communicate with the device via connection.
      /// </summary>
      /// <param name="connection">connection used to communicate with the device</param>
      /// <param name="subModuleId">The constructed node will use this subModuleId for communication with the device</param>
      /// <param name="comSvc">The communication service used for sending the request to the server</param>
      public GartaroNode(IConnection connection, byte subModuleId, ComService comSvc)
      {
         ClientConnection  = connection;
         SubModuleID       = subModuleId;
         // Id is computed once here. Setting SubModuleID later changes the requests but not Id.
         Id                = new NodeId(connection, subModuleId);
         // SubModuleList receives this before ComSvc and NotificationHandler are assigned.
         // Anything it reads from the node during construction sees them as null.
         SubModules        = new SubModuleList(this);
         ComSvc            = comSvc;
         NotificationHandler = new NotificationHandler(this);
         isConnected       = false;
      }

      /// <summary>
      /// Connect to the device via the connection used in c'tor
      /// </summary>
      /// <param name="millisecondsTimeout">Timeout used for connection setup</param>
      public void Connect(int millisecondsTimeout = 1000)
      {
         // The flag is set before opening, so it stays true if Connect throws. Connected() still
         // reports false because it also checks the connection itself.
         isConnected = true;
         // An already open connection is reused as is, and millisecondsTimeout is then ignored.
         if (!ClientConnection.Connected())
         {
            ClientConnection.Connect(millisecondsTimeout);
         }
      }

      /// <summary>
      /// Stops notification polling thread (if already started)
      /// Optionally closes the output connection to the device
      /// Call Connect to restart notification polling
      /// </summary>
      /// <param name="closeConnection">Closes connection if true</param>
      public void Disconnect(bool closeConnection = false)
      {
         isConnected = false;
         DisableNoficationHandling();   // This ensures that the polling thread is stopped and disposed of before the connection is closed
         
         // By default the connection stays open and only polling stops.
         if (closeConnection && ClientConnection.Connected())
         {
            ClientConnection.Close();
         }

         Trace.WriteLine("GartaroNode Disconnected " + Id.Id());
      }

      /// <summary>
      /// Checks if the node is connected and the underlying connection is open
      /// </summary>
      /// <returns>true if connected</returns>
      public bool Connected()
      {
         return isConnected && ClientConnection.Connected();
      }

      /**
       * Read an UInt8 (byte) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public byte SdoReadByte(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadByte();
      }

      /**
       * Read an Int8 (sbyte) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public sbyte SdoReadSByte(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadSByte();
      }

      /**
       * Read an UInt16 (ushort) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public UInt16 SdoReadUInt16(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadUInt16();
      }

      /**
       * Read an Int16 (short) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public Int16 SdoReadInt16(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadInt16();
      }

      /**
       * Read an UInt32 (uint) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public UInt32 SdoReadUInt32(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadUInt32();
      }

      /**
       * Read an Int32 (int) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public Int32 SdoReadInt32(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadInt32();
      }

      /**
       * Read an UInt64 (ulong) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public UInt64 SdoReadUInt64(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadUInt64();
      }

      /**
       * Read an Int64 (long) value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public Int64 SdoReadInt64(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadInt64();
      }

      /**
       * Read a boolean value from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public bool SdoReadBool(UInt16 objIdx, byte subIdx)
      {
         return SdoRead(objIdx, subIdx).ReadBoolean();
      }

      /**
       * Read a string from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    value read from the device
       */
      public string SdoReadString(UInt16 objIdx, byte subIdx)
      {
         var     r       = SdoRead(objIdx, subIdx);
         // Everything left in the response after the current position is taken as the string. The
         // length comes from the response, not from the object description.
         var     byteLen = r.BaseStream.Length - r.BaseStream.Position;
         string  s       = new string(r.ReadChars((int)byteLen));

         // Trim strips NUL characters only at both ends. A NUL inside the text is kept.
         return s.Trim(new char[] { '\0' });    // Remove all 0-padding
      }

      /**
       * Read a byte arry from the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * 
       * \returns    bytes read from the device
       */
      public byte[] SdoReadBytes(UInt16 objIdx, byte subIdx)
      {
         // Returns all remaining bytes. An empty response gives an empty array.
         var r       = SdoRead(objIdx, subIdx);
         var byteLen = r.BaseStream.Length - r.BaseStream.Position;
         return r.ReadBytes((int)byteLen);
      }

      /**
       * Write an UInt8 (byte) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, byte data)
      {
         // The cast makes the compiler bind BinaryWriter's Write(byte) signature instead of any
         // Write overload GartaroFrameWriter declares. The same applies to the sbyte and bool
         // writers.
         var w = new GartaroFrameWriter();
         ((BinaryWriter)w).Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an Int8 (sbyte) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, sbyte data)
      {
         var w = new GartaroFrameWriter();
         ((BinaryWriter)w).Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an UInt16 (ushort) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, UInt16 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an Int16 (short) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, Int16 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an UInt32 (uint) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, UInt32 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an Int32 (int) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, Int32 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an UInt64 (ulong) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, UInt64 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write an Int64 (long) value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, Int64 data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write a boolean value to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, bool data)
      {
         var w = new GartaroFrameWriter();
         ((BinaryWriter)w).Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write a string to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    the data to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, string data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /**
       * Write a bytes to the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex
       * \param[in]  data    byte array to be written
       * 
       * \returns    nothing
       */
      public void SdoWrite(UInt16 objIdx, byte subIdx, byte[] data)
      {
         var w = new GartaroFrameWriter();
         w.Write(data);
         SdoWrite(objIdx, subIdx, w);
      }

      /// <summary>
      /// Sends one write and retries only while the device answers busy. A ResponseTimeoutException
      /// from SendGartaroRequest is not caught here, so timeouts are never retried.
      /// </summary>
      private void SdoWrite(UInt16 objIdx, byte subIdx, in GartaroFrameWriter dataWriter)
      {
         var writeRequest = new SdoWriteReqFrame(SubModuleID, objIdx, subIdx) { WriteData = dataWriter };
         // BusyRetries counts sends, not extra retries. With 20 the request goes out at most 20
         // times. With 0 it is never sent and BusyTimeout is thrown at once.
         UInt32 retries = BusyRetries;
         while (retries-- > 0)
         {
            GartaroFrame writeResponse = SendGartaroRequest(writeRequest);
            if (writeResponse is SdoWriteRespFrame)
               return;
            // The busy answer comes back as a request frame, and that frame is what gets resent.
            // Any other unexpected response type also uses up one attempt and resends the previous
            // frame.
            if (writeResponse is SdoWriteReqFrame req)
            {
               // Device indicated that it is busy, just try again
               writeRequest = req;
            }
         }
	      throw new GartaroException("BusyTimeout");
      }

      /*!
       *  Read a value from the object dictionary
       *
       *  this function reads a stream of bytes from the object dictionary, caller has to take care about the
       *  interpretation of response stream
       *
       * \param[in]  objidx  Object index
       * \param[in]  subidx  Subindex
       * 
       * \returns    response stream containing the data read from object dictionary
       */
      private GartaroFrameReader SdoRead(UInt16 objidx, byte subidx)
      {
         // Same retry rules as the write path: only busy answers are retried, up to BusyRetries
         // sends in total.
         var readRequest = new SdoReadReqFrame(SubModuleID, objidx, subidx);
         UInt32 retries = BusyRetries;
         while (retries-- > 0)
         {
            GartaroFrame readResponse = SendGartaroRequest(readRequest);
            if (readResponse is  SdoReadRespFrame response)
               return response.ResponseData;
            if (readResponse is  SdoReadReqFrame req)
            {
               // Device indicated that it is busy, just try again
               readRequest = req;
            }
         }
	      throw new GartaroException("BusyTimeout");
      }

      /// <summary>
      /// Sends the GARTARO request in frame to device
      /// </summary>
      /// <param name="request">GARTARO frame to send</param>
      /// <returns> GARTARO response frame</returns>
      private GartaroFrame SendGartaroRequest(GartaroFrame request)
      {
         // The response is whatever ComSvc writes into responseStream. This method only polls that
         // stream's position.
         var requestStream = new MemoryStream(request.GetBytes(), false);
         // A MemoryStream over a fixed array cannot grow, so a response longer than 4096 bytes
         // cannot be stored in it.
         var responseStream = new MemoryStream(new byte[4096], true);
         ComRequest c = new ComRequest(requestStream, responseStream);
         ComSvc.SendRequest(c, (int)ResponseTimeout);
         // With ResponseTimeout 5000 and 10 ms steps, the loop sleeps at most 500 times before the
         // timeout exception.
         UInt32 remainingResponseTime = ResponseTimeout;
         UInt32 sleepTime = 10;

         // A dropped connection ends the wait early with the same ResponseTimeoutException. With
         // ResponseTimeout 0 the loop never runs, and the exception is thrown without looking at
         // the stream.
         while (remainingResponseTime > 0 && ClientConnection.Connected())
         {
            // Any written byte counts as a response. Bytes 0 up to Position are parsed as one
            // frame.
            if (responseStream.Position > 0)
            {
               byte[] responseData = new byte[responseStream.Position];
               responseStream.Position = 0;
               responseStream.Read(responseData, 0, responseData.Length);
               GartaroFrame response = GartaroFrame.ParseGartaroFrame(responseData);
               // The notify flag is checked on every response. OnNotificationEvent handlers
               // therefore run synchronously on this thread before the caller gets its result.
               HandleNotification(response);
               return response;
            }

            Thread.Sleep((int)sleepTime);
            if (remainingResponseTime > sleepTime)
               remainingResponseTime -= sleepTime;
            else
               remainingResponseTime = 0;
            
         }
         Trace.WriteLine("ResponseTimeoutException in SendGartaroRequest");
         throw new ResponseTimeoutException();
      }

      private void HandleNotification(in GartaroFrame gartaroFrame)
      {
         if (gartaroFrame.Prot.Notify)
         {
            OnNotificationEvent?.Invoke();
         }
      }

      
      /*!
       *  Get an object list from the object dictionary
       *
       *  Gets a list of all object indexes from the object dictionary.
       *
       * \returns    List containing all object indexes found in SDO (might require further calls to retrieve subindex information)
       */
      public ImmutableList<UInt16> GetObjectList()
      {
         var req = new InfoObjListReqFrame(SubModuleID);
         var response = SendGartaroRequest(req) as InfoObjListRespFrame;

         // Unlike the description requests, an unexpected response type gives an empty list here
         // instead of an exception.
         return response?.ObjectList ?? ImmutableList<UInt16>.Empty;
      }


      /*!
       *  Get information about an object
       *
       *  Retrieves information about an object stored in the object dictionary
       *
       * \param[in]  objIdx  Object index to retrieve information about
       * 
       * \returns    ObjectDescription containing all information about given object
       *             (might require further calls to retrieve subindex information)
       */
      public ObjectDescription GetObjectDescription(UInt16 objIdx)
      {
         var req = new InfoObjDescReqFrame(SubModuleID, objIdx);
         var response = SendGartaroRequest(req) as InfoObjDescRespFrame;
         return response != null ? (ObjectDescription)response : throw new InvalidResponseException();
      }

      /*!
       *  Get information about an object's subindex
       *
       *  Retrieves information about a subindex of on object stored in the object dictionary
       *
       * \param[in]  objIdx  Object index
       * \param[in]  subIdx  Subindex to retrieve information about
       * 
       * \returns    SubDescription containing all information about given subindex
       */
      public SubindexDescription GetSubindexDescription(UInt16 objIdx, byte subIdx)
      {
         var req = new InfoSubDescReqFrame(SubModuleID, objIdx, subIdx);
         var response = SendGartaroRequest(req) as InfoSubDescRespFrame;
         return response != null ? (SubindexDescription)response : throw new InvalidResponseException();
      }

      public static string GetCommChannelText(CommChannel commCh)
      {
         // The table is rebuilt on each call. A value with no entry raises KeyNotFoundException,
         // which is caught to return a fallback text. The three text methods below work the same
         // way.
         var  commChannelName = new Dictionary<CommChannel, string>
         {
            {CommChannel.NONE, "unconnected"   },
            {CommChannel.SLICEBUS, "SliceBus"  },
            {CommChannel.IOLINK, "IO Link"     },
            {CommChannel.TCP, "TCP"            },
            {CommChannel.UDP, "UDP"            },
            {CommChannel.PCI, "PCI"            },
            {CommChannel.ETHERCAT, "EtherCAT"  },
            {CommChannel.PROFINET, "Profinet"  },
         };
         
         try
         {
            return commChannelName[commCh];
         }
         catch (Exception)
         {
            return $"Unknown communication channel {commCh}";
         }
      }


      public static string GetAccessTypeText(AccessType access)
      {
         var  accessName = new Dictionary<AccessType, string>
         {
            {AccessType.AMAACC_NOACC, "--" },
            {AccessType.AMAACC_RO,    "RO" },
            {AccessType.AMAACC_WO,    "WO" },
            {AccessType.AMAACC_RW,    "RW" },
         };

         try
         {
            return accessName[access];
         }
         catch (Exception)
         {
            return $"Unknown access type {access}";
         }
      }

      public static string GetDatatypeText(Datatype dataType)
      {
         var  dataTypeName = new Dictionary<Datatype, string>
         {
            {Datatype.AMADT_NULL,           "NULL" },
            {Datatype.AMADT_BOOLEAN,        "BOOLEAN" },
            {Datatype.AMADT_INTEGER8,       "INTEGER8" },
            {Datatype.AMADT_INTEGER16,      "INTEGER16" },
            {Datatype.AMADT_INTEGER32,      "INTEGER32" },
            {Datatype.AMADT_UNSIGNED8,      "UNSIGNED8" },
            {Datatype.AMADT_UNSIGNED16,     "UNSIGNED16" },
            {Datatype.AMADT_UNSIGNED32,     "UNSIGNED32" },
            {Datatype.AMADT_REAL32,         "REAL32" },
            {Datatype.AMADT_VISIBLESTRING,  "VISIBLESTRING" },
            {Datatype.AMADT_OCTETSTRING,    "OCTETSTRING" },
            {Datatype.AMADT_UNICODE_STRING, "UNICODE_STRING" },
            {Datatype.AMADT_TIME_OF_DAY,    "TIME_OF_DAY" },
            {Datatype.AMADT_TIME_DIFFERENCE,"TIME_DIFFERENCE" },
            {Datatype.AMADT_DOMAIN,         "DOMAIN" },
            {Datatype.AMADT_INTEGER24,      "INTEGER24" },
            {Datatype.AMADT_INTEGER40,      "INTEGER40" },
            {Datatype.AMADT_INTEGER48,      "INTEGER48" },
            {Datatype.AMADT_INTEGER56,      "INTEGER56" },
            {Datatype.AMADT_INTEGER64,      "INTEGER64" },
            {Datatype.AMADT_UNSIGNED24,     "UNSIGNED24" },
            {Datatype.AMADT_REAL64,         "REAL64" },
            {Datatype.AMADT_UNSIGNED40,     "UNSIGNED40" },
            {Datatype.AMADT_UNSIGNED48,     "UNSIGNED48" },
            {Datatype.AMADT_UNSIGNED56,     "UNSIGNED56" },
            {Datatype.AMADT_UNSIGNED64,     "UNSIGNED64" },
            {Datatype.AMADT_PDOCOMMPARAM,   "PDOCOMMPARAM" },
            {Datatype.AMADT_PDOMAPPING,     "PDOMAPPING" },
            {Datatype.AMADT_SDOPARAM,       "SDOPARAM" },
            {Datatype.AMADT_IDENTITY,       "IDENTITY" },
            {Datatype.AMADT_BLOB,           "BLOB" },
            {Datatype.AMADT_DATETIME,       "DATETIME" },
            {Datatype.AMADT_VERSION,        "VERSION" },
            {Datatype.AMADT_NOTIFICATION,   "NOTIFICATION" },
         };
         try
         {
            return dataTypeName[dataType];
         }
         catch (Exception)
         {
            return $"Unknown datatype {dataType}";
         }
      }

      public static string GetObjCodeText(ObjCode objCode)
      {
         var  objCodeName = new Dictionary<ObjCode, string>
         {
            {ObjCode.AMAOBJC_NULL,        "NULL" },
            {ObjCode.AMAOBJC_DOMAIN,      "DOMAIN" },
            {ObjCode.AMAOBJC_DEFTYPE,     "DATATYPE" },
            {ObjCode.AMAOBJC_DEFSTRUCT,   "STRUCT" },
            {ObjCode.AMAOBJC_VAR,         "VAR" },
            {ObjCode.AMAOBJC_ARRAY,       "ARRAY" },
            {ObjCode.AMAOBJC_RECORD,      "RECORD" }
         };
         try
         {
            return objCodeName[objCode];
         }
         catch (Exception)
         {
            return $"Unknown object code {objCode}";
         }
      }

      /*!
       *  Get device info
       *
       *  Gets information about the device
       *
       * \returns    NodeInfo containing information about the connected device
       */
      public NodeInfo GetInfo()
      {
         // NodeInfo is used without new, so the compiler requires every field to be assigned
         // before return. A new field needs a read here. Each field costs a separate SDO round
         // trip.
         NodeInfo info;
         info.SerialNumber   = SdoReadString((ushort)GartaroStdObjects.IDENT, 1);
         info.ProductVersion = SdoReadString((ushort)GartaroStdObjects.IDENT, 2);
         info.OrderCode      = SdoReadString((ushort)GartaroStdObjects.IDENT, 3);
         info.LabelName      = SdoReadString((ushort)GartaroStdObjects.IDENT, 4);
         info.HwRevision     = SdoReadString((ushort)GartaroStdObjects.IDENT, 5);

         return info;
      }

      public void EnableNoficationHandling()
      {
         NotificationHandler.StartPolling();
      }

      public void DisableNoficationHandling()
      {
         NotificationHandler.StopPolling();
      }
      
      /*!
       *  Get diag entries from the device
       *
       *  Gets device diag information from the device
       *
       * \param[out]    diagEntries    Diag entries read from device
       * 
       * \returns    Nothing
       */
      public void GetDiagBuffer(out List<DiagEntry> diagEntries)
      {
         diagEntries = new List<DiagEntry>();
         // Subindex 0 holds the number of stored entries, and the entries sit at subindices 1 up
         // to that number.
         var entries   = (int) SdoReadByte((ushort)GartaroStdObjects.DIAGBUFF, 0);
         if (entries == 0)
         {
            // No diag entries stored on device
            return;
         }

         // diagIndex is read from the following object and marks where the two passes split.
         byte diagIndex     = SdoReadByte((ushort)((ushort)GartaroStdObjects.DIAGBUFF + 1), 1);
         byte readFrom      = diagIndex;
         // The first pass reads subindices diagIndex+1 up to entries, and the second reads 1 up to
         // diagIndex. Example: entries 5 and diagIndex 2 give the order 3, 4, 5, 1, 2. diagIndex 0
         // skips the second pass, and diagIndex at or above entries skips the first.
         while (readFrom < entries)
         {
            var r = new GartaroFrameReader(new MemoryStream(SdoReadBytes((ushort)GartaroStdObjects.DIAGBUFF, (byte)(readFrom + 1))));
            diagEntries.Add(new DiagEntry(r));
            readFrom++;
         }

         readFrom = 1;
         while (readFrom <= diagIndex)
         {
            var r = new GartaroFrameReader(new MemoryStream(SdoReadBytes((ushort)GartaroStdObjects.DIAGBUFF, readFrom)));
            diagEntries.Add(new DiagEntry(r));
            readFrom++;
         }
      }

      /// <summary>
      /// Activate additional device modes
      /// </summary>
      /// <param name="mode">Additional device modes to activate</param>
      public void ActivateDeviceMode(DeviceMode mode)
      {
         // Each call costs one write plus a fixed 500 ms pause, even when the mode is already
         // active.
         SdoWrite((ushort)GartaroStdObjects.MAINTENANCE, (byte)SubIdxMaintenance.ModeSet,
            (UInt32)mode);
         Thread.Sleep(500);  // Allow device some time to change modes, else a following command might fail
      }

      /// <summary>
      /// Deactivate additional device modes
      /// </summary>
      /// <param name="mode">Additional device modes to deactivate</param>
      public void DeactivateDeviceMode(DeviceMode mode)
      {
         SdoWrite((ushort) GartaroStdObjects.MAINTENANCE,
                  (byte) SubIdxMaintenance.ModeClr,
                  (UInt32) mode);
         Thread.Sleep(500); // Allow device some time to change modes, else a following command might fail
      }

      /// <summary>
      /// Check if a specific device mode is active
      /// </summary>
      /// <param name="mode">Mode to check</param>
      /// <returns>true if specified device mode(s) is active</returns>
      public bool IsModeActivated(DeviceMode mode)
      {
         // True if any of the given bits is set. For a combined mask this does not mean all of
         // them are active.
         return (GetDeviceMode() & (UInt32)mode) != 0;
      }

      /// <summary>
      /// Get current device mode
      /// </summary>
      /// <returns>Device mode</returns>
      public UInt32 GetDeviceMode()
      {
         return SdoReadUInt32((ushort) GartaroStdObjects.MAINTENANCE,
                              (byte) SubIdxMaintenance.ModeGet);
      }

      /// <summary>
      /// Deactivate all additional modes
      /// </summary>
      public void ActivateNormalMode()
      {
         // mode is read once. The loop works on this copy and never re-reads the device.
         UInt32 mode = GetDeviceMode();
         UInt32 activeMode = 1;

         // Clears one bit per write, lowest first. Example: mode 0b101 clears 1 and then 4, which
         // takes two writes and about one second of pauses.
         while (mode > 0)
         {
            if ((mode & activeMode) > 0)
            {
               DeactivateDeviceMode((DeviceMode) activeMode);
               // Dropping the handled bit lets the loop stop after the highest set bit instead of
               // walking all 32 bits.
               mode ^= activeMode;
            }

            activeMode <<= 1;
         }
      }

      /// <summary>
      /// Activate testmode
      /// </summary>
      public void ActivateTestMode()
      {
         ActivateDeviceMode(DeviceMode.Testing);
      }

      /// <summary>
      /// Deactivate testmode
      /// </summary>
      public void DeactivateTestMode()
      {
         DeactivateDeviceMode(DeviceMode.Testing);
      }
      
      /// <summary>
      /// Activate firmware update mode
      /// </summary>
      public void ActivateFwUpdateMode()
      {
         ActivateDeviceMode(DeviceMode.FwUpdate);
      }

      /// <summary>
      /// Deactivate firmware update mode
      /// </summary>
      public void DeactivateFwUpdateMode()
      {
         DeactivateDeviceMode(DeviceMode.FwUpdate);
      }

      /// <summary>
      /// Activate calibration mode
      /// </summary>
      public void ActivateCalibrationMode()
      {
         ActivateDeviceMode(DeviceMode.Calibrate);
      }

      /// <summary>
      /// Deactivate calibration mode
      /// </summary>
      public void DeactivateCalibrationMode()
      {
         DeactivateDeviceMode(DeviceMode.Calibrate);
      }

      /// <summary>
      /// Activate diagnosis mode
      /// </summary>
      public void ActivateDiagnosisMode()
      {
         ActivateDeviceMode(DeviceMode.Diagnosis);
      }

      /// <summary>
      /// Deactivate diagnosis mode
      /// </summary>
      public void DeactivateDiagnosisMode()
      {
         DeactivateDeviceMode(DeviceMode.Diagnosis);
      }

      /// <summary>
      /// Activate debug mode
      /// </summary>
      public void ActivateDebugMode()
      {
         ActivateDeviceMode(DeviceMode.Debug);
      }

      /// <summary>
      /// Deactivate debug mode
      /// </summary>
      public void DeactivateDebugMode()
      {
         DeactivateDeviceMode(DeviceMode.Debug);
      }

      /// <summary>
      /// Activate commissioning mode
      /// </summary>
      public void ActivateCommissioningMode()
      {
         ActivateDeviceMode(DeviceMode.Commissioning);
      }

      /// <summary>
      /// Deactivate commissioning mode
      /// </summary>
      public void DeactivateCommissioningMode()
      {
         DeactivateDeviceMode(DeviceMode.Commissioning);
      }

      /// <summary>
      /// Triggers a device locate action
      /// </summary>
      /// <param name="activeTime">Locate active time</param>
      public void DoLocate(UInt32 activeTime)
      {
         SdoWrite((ushort)GartaroStdObjects.MAINTENANCE, (byte)SubIdxMaintenance.Locate, activeTime);
      }

      /// <summary>
      /// Triggers a factory reset. After the factory reset the connection to the device might be invalid.
      /// </summary>
      public void DoFactoryReset()
      {
         // Only the timeout is swallowed. An SDO error or a busy timeout still reaches the caller.
         try
         {
            SdoWrite((ushort)GartaroStdObjects.MAINTENANCE, (byte)SubIdxMaintenance.FactoryReset, FactoryResetMagic);
         }
         catch (ResponseTimeoutException)
         {
            // A timeout is a valid response here, as the device resets and terminates the communication to us
         }
      }

      /// <summary>
      /// Aborts a running blob transfer on the device
      /// </summary>
      /// <param name="objIdx">index of blob object to abort</param>
      public void BlobAbort(UInt16 objIdx)
      {
         // A new Blob object is built on every call, so none is kept between calls.
         var blob = new Blob(this, objIdx);
         blob.Abort();
      }

      /// <summary>
      /// Reads a blob from the device.
      /// Depending on the blob size this may take some time.
      /// </summary>
      /// <param name="objIdx">index of blob object to read</param>
      /// <returns></returns>
      public byte[] BlobRead(UInt16 objIdx)
      {
         var blob = new Blob(this, objIdx);
         return blob.Read();
      }

      /// <summary>
      /// Writes a blob to the device.
      /// Depending on the blob size this may take some time.
      /// </summary>
      /// <param name="objIdx">index of blob object to write</param>
      /// <param name="data">data to write</param>
      public void BlobWrite(UInt16 objIdx, byte[] data)
      {
         var blob = new Blob(this, objIdx);
         blob.Write(data);
      }

      /// <summary>
      /// Triggers a firmware update.
      /// </summary>
      /// <param name="fwImg">new firmware image to write</param>
      /// <exception cref="FwUpdateNotSupportedException">If device does not supports firmware updates via CANopen</exception>
      /// <exception cref="FwUpdatFailedException">If device does not accepted the new firmware</exception>
      public void FwUpdate(byte[] fwImg)
      {
         try
         {
            BlobWrite((ushort)GartaroStdObjects.FWUP, fwImg);
         }
         catch (SdoErrorException sdoEx)
         {
            // Only the two codes below are mapped. Every other SDO error is rethrown unchanged
            // with its original stack.
            switch (sdoEx.ErrorCode)
            {
               case GartaroErrorCode.AMAERR_OBJ_NOT_EXIST:
                  throw new FwUpdateNotSupportedException(sdoEx);
               case GartaroErrorCode.AMAERR_DATA_NOT_STORED:
                  throw new FwUpdatFailedException(sdoEx);
               default:
                  throw;
            }
         }
      }

      /// <summary>
      /// Triggers a mx file update.
      /// </summary>
      /// <param name="mxImg">new mx image to write</param>
      /// <exception cref="FwUpdateNotSupportedException">If device does not supports firmware updates via CANopen</exception>
      /// <exception cref="FwUpdatFailedException">If device does not accepted the new mx file</exception>
      public void MxUpdate(byte[] mxImg)
      {
         try
         {
            BlobWrite((ushort)GartaroStdObjects.MXUP, mxImg);
         }
         catch (SdoErrorException sdoEx)
         {
            // Mx updates reuse the firmware update exception types for the same two codes.
            switch (sdoEx.ErrorCode)
            {
               case GartaroErrorCode.AMAERR_OBJ_NOT_EXIST:
                  throw new FwUpdateNotSupportedException(sdoEx);
               case GartaroErrorCode.AMAERR_DATA_NOT_STORED:
                  throw new FwUpdatFailedException(sdoEx);
               default:
                  throw;
            }
         }
      }

      // Modular device functions
      /// <summary>
      /// Gets the number of submodules connected to the device.
      /// </summary>
      /// <returns> Number of submodules connected</returns>
      public byte GetSubmoduleCount()
      {
         try
         {
            // Subindex 0 of the order-code object holds the submodule count.
            return SdoReadByte((ushort) GartaroStdObjects.SUBMOD_ORDERCODE, 0);
         }
         catch (SdoErrorException sdoEx)
         {
            if (sdoEx.ErrorCode == GartaroErrorCode.AMAERR_OBJ_NOT_EXIST)
            {
               throw new SubmodulelistNotSupportedException(sdoEx);
            }

            throw;
         }
      }

      /// <summary>
      /// Gets information about a specific submodule, identified by its index
      /// </summary>
      /// <param name="submoduleIdx">Index of the submodule</param>
      /// <returns> Submodule Information</returns>
      public SubmoduleInfo GetSubmoduleInfo(byte submoduleIdx)
      {
         var info = new SubmoduleInfo();
         try
         {
            // The count is read again on every call, which costs one extra round trip, so the
            // check follows the device's current count. A count of 0 rejects every index.
            var subModuleCount = GetSubmoduleCount();
            if (submoduleIdx < 1 || submoduleIdx > subModuleCount)
            {
               throw new InvalidSubmoduleIndexException(submoduleIdx, subModuleCount);
            }
            
            // The six properties come from six consecutive objects starting at SUBMOD_ORDERCODE,
            // all read at the same subindex submoduleIdx.
            info.OrderCode            =            SdoReadString((ushort)GartaroStdObjects.SUBMOD_ORDERCODE,       submoduleIdx);
            info.ProductVersion       =            SdoReadString((ushort)((ushort)GartaroStdObjects.SUBMOD_ORDERCODE + 1),   submoduleIdx);
            info.SerialNumber         =            SdoReadString((ushort)((ushort)GartaroStdObjects.SUBMOD_ORDERCODE + 2),   submoduleIdx);
            info.PortLabel            =            SdoReadString((ushort)((ushort)GartaroStdObjects.SUBMOD_ORDERCODE + 3),   submoduleIdx);
            info.CommunicationChannel = (CommChannel)SdoReadUInt32((ushort)((ushort)GartaroStdObjects.SUBMOD_ORDERCODE + 4), submoduleIdx);
            info.SubmoduleId          =            SdoReadByte((ushort)((ushort)GartaroStdObjects.SUBMOD_ORDERCODE + 5),     submoduleIdx);

            return info;
         }
         catch (SdoErrorException sdoEx)
         {
            if (sdoEx.ErrorCode == GartaroErrorCode.AMAERR_OBJ_NOT_EXIST)
            {
               throw new SubmodulelistNotSupportedException(sdoEx);
            }

            throw;
         }
      }
   }
}
