// Fixed ids of the message types, as stored in ID_MESSAGE_TYPE.
namespace HHT
{
    public enum MessageTypes
    {
        Agent = 1
    }
}
