/*
 * Supplies in-app purchase textures by id, looking first in Resources, then in a local file cache,
 * then downloading from the content server and caching the downloaded bytes. GetIAP returns a
 * promise that resolves with the texture or rejects, and every settlement also unloads unused
 * assets. GetPreview requests the same lookup with a ".preview" suffix added to the id. Start
 * creates the cache folder, and the inspector context menu can empty it.
 */
using System;
using BestHTTP;
using _DDNetLibs;
using UnityEngine;
using Promises;

namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPDownloadManager : zfMonoBehaviourSingleton<IAPDownloadManager>
	{
		string piccache = "iapcache";

		[ContextMenu("ClearCache")]
		void ClearCache()
		{
			UnifiedIO.Directory.DeleteContents(piccache);
		}

		void Start()
		{
			UnifiedIO.Directory.Create(piccache);
		}

		public Promise<Texture2D> GetPreview(string id)
		{
			id += ".preview";
			return GetIAP(id);
		}

		public Promise<Texture2D> GetIAP(string id)
		{
			string baseUrl = WebServiceHelper.Instance.BaseUrlContent + ddNetIdentityManager.Instance.GamePrefix + "-iap/";
			var def = new Deferred<Texture2D>();
			// Registered before any resolve, so it also runs when the texture is found
			// synchronously below and the promise settles inside this call.
			def.Always(() => Resources.UnloadUnusedAssets());

			// resources
			Texture2D tex = Resources.Load<Texture2D>(id);
			if (tex != null) {

				def.Resolve(tex);
			} else {
				// The Resources lookup uses the bare id, while the cache file and the URL need the
				// suffix, e.g. "x.preview" becomes "x.preview.png".
				if (!id.EndsWith(".png")) {
					id += ".png";
				}
				if (UnifiedIO.File.Exists(piccache + "/" + id)) {
					Db.Log("File exixts: " + id, this);
					var bytes = UnifiedIO.File.ReadBytes(piccache + "/" + id);
					// LoadImage replaces the initial 256x256 size with the image's own dimensions;
					// a false result means the bytes are not a readable image.
					var newTexture = new Texture2D(256, 256, TextureFormat.RGBA32, true);
					bool answer = newTexture.LoadImage(bytes);
					if (answer) {
						def.Resolve(newTexture);
					} else {
						def.Reject();
					}

				} else {
					var uri = new Uri(baseUrl + id);

					Db.Log("Try to download iapcontent: " + uri, this);
					var request = new HTTPRequest(uri, (req, resp) => {
						Debug.Log("Requeststate: " + req.State);
						switch (req.State) {
							case HTTPRequestStates.Finished:
								if (resp.IsSuccess) {
									// successful download and loaded 
									var newTexture = new Texture2D(256, 256, TextureFormat.RGBA32, true);
									bool answer = newTexture.LoadImage(resp.Data);
									if (answer) {
										// save the file to the local cache
										try {
											UnifiedIO.File.WriteBytes(piccache + "/" + id, resp.Data);
										} catch (Exception e) {
											Db.LogException("WriteBytes Exception", e, this);
										}

										def.Resolve(newTexture);
									} else {
										def.Reject();
									}
								} else {
									def.Reject();
								}
								break;
							// Fail
							case HTTPRequestStates.Error:
							case HTTPRequestStates.Aborted:
							case HTTPRequestStates.ConnectionTimedOut:
							case HTTPRequestStates.TimedOut:
								def.Reject();
								break;
						}
					});

					request.Send();
				}
			}

			return def.Promise();
		}





	}
}
