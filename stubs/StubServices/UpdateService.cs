/*
 * Stand-in for the update server that UpdateChecker asks for a newer version and its installer.
 * Started with --UpdateVersion=<x.y.z.w> --UpdateInstaller=<file> it offers that version to older
 * programs and serves the file; without them (the default) it offers nothing.
 *   GET /update/checkForUpdate?appGuid=&version=  ->  <rsp stat="ok"/> or
 *       <rsp stat="ok"><update version="..." installer="installer/<file name>"/></rsp>
 *   GET /update/installer/<file name>  ->  the installer
 */
using System;
using System.IO;
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServices
{
	public static class UpdateService
	{
		public static void Map(WebApplication app, string dataDirectory)
		{
			Version offered;
			Version.TryParse(app.Configuration["UpdateVersion"], out offered);
			string installer = app.Configuration["UpdateInstaller"];

			app.MapGet("/update/checkForUpdate", (string appGuid, string version) =>
			{
				Version asking;
				if (string.IsNullOrEmpty(appGuid) || !Version.TryParse(version, out asking))
				{
					return Results.Content("<rsp stat=\"fail\"><err code=\"BadRequest\" msg=\"appGuid and version are required\"/></rsp>", "text/xml");
				}
				if (offered == null || installer == null || offered <= asking)
				{
					return Results.Content("<rsp stat=\"ok\"/>", "text/xml");
				}
				return Results.Content("<rsp stat=\"ok\"><update version=\"" + offered + "\" installer=\"installer/"
					+ SecurityElement.Escape(Uri.EscapeDataString(Path.GetFileName(installer))) + "\"/></rsp>", "text/xml");
			});
			app.MapGet("/update/installer/{name}", (string name) =>
				installer != null && name == Path.GetFileName(installer)
					? Results.File(Path.GetFullPath(installer), "application/octet-stream", name)
					: Results.NotFound());
		}
	}
}
