using System.Collections.Generic;

namespace JALNEDOR
{
	/// <summary>
	/// Hears the answer to RuntimePermissions.RequestPermissions. A null list means the answer
	/// named no permissions (none needed, all granted before, or an error).
	/// </summary>
	public interface IRequestPermissionsEvent
	{
		void Success(List<Permission> permissions);
		void Failure(List<Permission> permissions);
	}
}
