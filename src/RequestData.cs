/// <summary>
/// One server reply: isSuccess, the parsed reply in Result (an empty JSON when there was none) and
/// the error text when the call failed.
/// </summary>
public class RequestData
{
	public bool isSuccess;
	public string error = string.Empty;

	JSON result = new JSON();

	public JSON Result
	{
		get
		{
			return result;
		}
		set
		{
			result = value != null ? value : new JSON();
		}
	}

	public RequestData()
	{
	}

	public RequestData(bool isSuccess, JSON result, string error)
	{
		this.isSuccess = isSuccess;
		Result = result;
		this.error = error != null ? error : string.Empty;
	}
}
