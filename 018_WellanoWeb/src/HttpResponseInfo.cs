/*
 * Combines an authorization outcome with the handler's response into one final status. When
 * authorization did not succeed, its status code replaces the response's status. The status-only
 * constructor leaves ResponseInfo null, and WritesCustomErrorInfo treats that as false.
 */
using Wellano.Web.Authentication;
using Wellano.Web.Error;

namespace Wellano.Web;

public class HttpResponseInfo
{
	public readonly AuthorizationResult AuthorizationResult;

	public readonly ResponseInfo? ResponseInfo;

	public readonly RequestStatus RequestStatus;

	public HttpResponseInfo(AuthorizationResult authorizationResult, ResponseInfo responseInfo)
	{
		AuthorizationResult = authorizationResult;
		ResponseInfo = responseInfo;
		RequestStatus = AuthorizationResult.IsSuccess()
			? responseInfo.Status
			: new RequestStatus(AuthorizationResult.GetStatusCode());
	}

	public HttpResponseInfo(AuthorizationResult authorizationResult)
	{
		AuthorizationResult = authorizationResult;


		// An Error state carries an exception, which FromException wraps into the status. Every
		// other state maps through GetStatusCode.
		RequestStatus = authorizationResult.State == AuthenticationState.Error
			? RequestStatus.FromException(authorizationResult.exception!)
			: new RequestStatus(AuthorizationResult.GetStatusCode());

		ResponseInfo = new ResponseInfo(authorizationResult.ResponseHeaders);
	}

	public HttpResponseInfo(RequestStatus status) => RequestStatus = status;

	public bool IsSuccess() => RequestStatus.IsSuccess();

	public bool WritesCustomErrorInfo() => ResponseInfo?.WriteCustomErrorInfo ?? false;
}
