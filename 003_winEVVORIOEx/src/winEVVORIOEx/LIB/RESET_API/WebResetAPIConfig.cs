/*
 * Declares three classes whose only members are empty constructors, so they carry no state or
 * behaviour.
 */
namespace winEVVORIOEx.LIB.RESET_API
{
    class WebResetAPIConfig
    {
        public WebResetAPIConfig()
        {
        }
    }

    public class ResetAPIParameter
    {
        public ResetAPIParameter()
        {
        }
    }

    class WebResetAPIType
    {
        public WebResetAPIType()
        {
        }
    }
}
