/// <summary>
/// Message target groups, implicitly numbered 0 through 6, All first.
/// </summary>
public enum PhotonTargets
{
	All,          
	Others,       
	MasterClient, 
	AllBuffered,  
	OthersBuffered, 
	AllViaServer,   
	AllBufferedViaServer
}
