// Stand-in for the CAPE-OPEN 1.1 type library (CAPEOPEN110): the interfaces of a property package
// manager that the add-in calls. Managers are COM servers, which cannot be created here.
namespace CAPEOPEN110
{
    public interface ICapeThermoPropertyPackageManager
    {
        string[] GetPropertyPackageList();
    }

    public interface ICapeUtilities
    {
        void Initialize();
        void Terminate();
    }
}
