/// <summary>
/// This class is used to notify when all pending services have finished. The user ot this class shouldn't
/// build a service directly; a factory provides the building and initilization of this calss.
/// </summary>
public class MCTServiceWatcher
{
	// Monitor the services that are being called
	private int m_pendingServices;

	/// <summary>
	/// Keeps a count of outstanding services. Each AddService must be matched by exactly one
	/// ServiceFinished.
	/// </summary>
	public delegate void ServicesFinished();

	/// <summary>
	/// Any interested party can listen in on this event to be told when all the services have completed
	/// </summary>
	public event ServicesFinished OnServicesFinished;

	/// <summary>
	/// Initializes a new instance of the <see cref="MCTServiceWatcher"/> class.
	/// </summary>
	public MCTServiceWatcher()
	{
		// Count of the pending services
		m_pendingServices = 0; 
	}

	/// <summary>
	/// Adds a service to be watched by this service watcher. 
	/// </summary>
	public void AddService()
	{
		m_pendingServices++;
	}

	/// <summary>
	/// Checks if all services have finished.
	/// </summary>
	public void CheckServicesFinished()
	{
		// If there are no more services, then notify the interested party.
		if (m_pendingServices == 0)
		{
			// Fires every time the count is zero when checked, not just once.
			if (OnServicesFinished != null)
			{
				OnServicesFinished();
			}
		}
	}

	/// <summary>
	/// Lets this service watcher know that a service has finished. 
	/// </summary>
	public void ServiceFinished()
	{
		m_pendingServices--;
		// Decrements before checking, so the last service to finish is the one that raises the
		// event.
		CheckServicesFinished();
	}
}
