/*
 * Name lookup contract: GetNames starts a request, and the results arrive through
 * PlayerNamesObtained.
 */
using System;

public interface IBetServer
{
	event EventHandler<PlayerNames> PlayerNamesObtained;
	AServer Parent { get; set; }
	void GetNames();
}
