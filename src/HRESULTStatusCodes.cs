/// <summary>
/// Named integer constants for INET_E status codes, stored as signed 32-bit ints so they compare
/// directly with a negative HRESULT held in an int. Being const, each value is copied at compile
/// time into every assembly that uses it. No value repeats, so a code maps back to at most one
/// name.
/// </summary>
public static class HRESULTStatusCodes
{
    public const int INET_E_INVALID_URL = -2146697214;
    public const int INET_E_NO_SESSION = -2146697213;
    public const int INET_E_CANNOT_CONNECT = -2146697212;
    public const int INET_E_RESOURCE_NOT_FOUND = -2146697211;
    public const int INET_E_OBJECT_NOT_FOUND = -2146697210;
    public const int INET_E_DATA_NOT_AVAILABLE = -2146697209;
    public const int INET_E_DOWNLOAD_FAILURE = -2146697208;
    public const int INET_E_AUTHENTICATION_REQUIRED = -2146697207;
    public const int INET_E_NO_VALID_MEDIA = -2146697206;
    public const int INET_E_CONNECTION_TIMEOUT = -2146697205;
    public const int INET_E_INVALID_REQUEST = -2146697204;
    public const int INET_E_UNKNOWN_PROTOCOL = -2146697203;
    public const int INET_E_SECURITY_PROBLEM = -2146697202;
    public const int INET_E_CANNOT_LOAD_DATA = -2146697201;
    public const int INET_E_CANNOT_INSTANTIATE_OBJECT = -2146697200;
    public const int INET_E_REDIRECT_FAILED = -2146697196;
    public const int INET_E_REDIRECT_TO_DIR = -2146697195;
    public const int INET_E_CANNOT_LOCK_REQUEST = -2146697194;
    public const int INET_E_USE_EXTEND_BINDING = -2146697193;
    public const int INET_E_TERMINATED_BIND = -2146697192;
    public const int INET_E_INVALID_CERTIFICATE = -2146697191;
    public const int INET_E_CODE_DOWNLOAD_DECLINED = -2146696960;
    public const int INET_E_RESULT_DISPATCHED = -2146696704;
    public const int INET_E_CANNOT_REPLACE_SFP_FILE = -2146696448;
    public const int INET_E_CODE_INSTALL_BLOCKED_BY_HASH_POLICY = -2146695936;
    public const int INET_E_CODE_INSTALL_SUPPRESSED = -2146696192;
}
