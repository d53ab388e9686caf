/// <summary>
/// Maps each SolnoLioWebDataStoreType to a new backend: ICLOUD, GARVARO and GPGS each get their own
/// iDataStore class, and any other value, NONE included, yields null.
/// </summary>
public class SolnoLioDataStoreFactory
{
    public static iDataStore Create(SolnoLioWebDataStoreType dsType)
    {
        switch (dsType) 
        {
            case SolnoLioWebDataStoreType.ICLOUD:
                return new iCloudDataStore();
                
            case SolnoLioWebDataStoreType.GARVARO:
                return new GarvaRoDataStore();
                
            case SolnoLioWebDataStoreType.GPGS:
                return new GPGSCloudDataStore();
                
            default:
                return null;
        }
    }
}
