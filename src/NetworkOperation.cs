/// <summary>
/// Pairs a key with success and failure callbacks and runs exactly one of them from OnComplete;
/// GetKey builds keys as uid, action type name and index joined by semicolons, e.g. uid 7, index 2
/// gives "7;" + type name + ";2".
/// </summary>
public class NetworkOperation {

    public delegate void OperationResult();

    internal readonly string key;
    
    private readonly OperationResult success;
    private readonly OperationResult failure;
    
    
    public NetworkOperation(string key, OperationResult success, OperationResult failure){
        this.key = key;
        this.success = success;
        this.failure = failure;
    }

    public void OnComplete(bool succes){
        if(succes){
            success();
        }else{
            failure();
        }
    }
    
    public static string GetKey<T>(int uid, object index) where T: BaseAction{
        System.Type type = typeof(T);
        return uid + ";" + type + ";" + index;
    }
    
}
