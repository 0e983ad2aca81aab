// Stand-in for the asset-store InternetReachabilityVerifier: no network is checked; the status is the
// player's setting (`net on|off`), verified by default.
public class InternetReachabilityVerifier
{
    public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

    public static readonly InternetReachabilityVerifier Instance = new InternetReachabilityVerifier();

    public Status status { get; set; } = Status.NetVerified;
}
