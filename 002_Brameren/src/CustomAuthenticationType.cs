/// <summary>Options for authentication modes. See remarks at SetAppId.</summary>
public enum CustomAuthenticationType: byte
{
    /// <summary>Server should validate the provided authentication values using a verification service or secret.</summary>
    Custom = 0,
    /// <summary>Server should validate the provided authentication values using Steam's web API.</summary>
    Steam = 1,
    /// <summary>Server should validate the provided authentication values using Facebook's App ID and tokens.</summary>
    Facebook = 2,
    /// <summary>Server should validate the provided authentication values using Oculus' web API.</summary>
    Oculus = 3,
    /// <summary>Server should validate the provided authentication values using PlayStation's API</summary>
    PlayStation = 4,
    /// <summary>Server should validate the provided authentication values using Xbox's API</summary>
    Xbox = 5,
    /// <summary>Disables custom authentication. Same as not providing any AuthenticationValues for connect (more precisely for OpAuthenticate).</summary>
    None = 255
}
