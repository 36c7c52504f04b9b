/// <summary>
/// Where a person stands in hiring; Person.IsHired checks for Hired.
/// </summary>
public enum HiringStatus
{
    Candidate,
    Accepted,
    Rejected,
    Hired
}
