// Stand-in for the device connector, the native bridge to the phone: no other media plays here.
public class DeviceConnector
{
    public bool MediaIsOutsidePlaying()
    {
        return false;
    }
}
