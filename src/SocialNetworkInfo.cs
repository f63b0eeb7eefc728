/*
 * Keeps a social network's web address and in-app address. Url returns the in-app one once
 * PackageIsInstalled has been called, and that switch is never undone.
 */
using UnityEngine;

public class SocialNetworkInfo
{
	private string url;

	private string packageId;
	private string packageName;
	private string packageUrl;
	private bool packageIsInstalledOnDevice;

	public SocialNetworkInfo(string url, string packageId, string packageName, string packageUrl)
	{
		this.url = url;
		this.packageId = packageId;
		this.packageName = packageName;
		this.packageUrl = packageUrl;
		packageIsInstalledOnDevice = false;
	}

	public void PackageIsInstalled()
	{
		packageIsInstalledOnDevice = true;
	}

	public string PackageId
	{
		get { return packageId; }
	}

	public string PackageName
	{
		get { return packageName; }
	}

	public string Url
	{
		get { return packageIsInstalledOnDevice ? packageUrl : url; }
	}
}
