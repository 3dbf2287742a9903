/*
 * Carries one notification as an event id plus three 16-bit parameters, set by the constructor but
 * still publicly settable. GartaroNode exposes a concurrent queue of these as NotificationEvents.
 */
namespace CydaLor
{
   public class GartaroNotification
   {
      public ushort EventId
      {
         get;
         set;
      }
      
      public ushort ParamA   
      {
         get;
         set;
      }

      public ushort ParamB
      {
         get;
         set;
      }

      public ushort ParamC
      {
         get;
         set;
      }
      
      
      public GartaroNotification(ushort eventId, ushort paramA, ushort paramB, ushort paramC)
      {
         EventId = eventId;
         ParamA = paramA;
         ParamB = paramB;
         ParamC = paramC;
      }
   }
}
