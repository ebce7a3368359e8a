/*
 * Checks that TcpKeepAlive.Set turns on socket keep-alive and sets the TCP idle time to the
 * configured timeout, read back in whole seconds, so 30 seconds gives 30.
 */
using System.Net.Sockets;

namespace Wellano.Net.Tests;

public class KeepAliveTests
{
    [Fact]
    public void KeepAliveIsSwitchedOnWithItsIdleTime()
    {
        using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        new TcpKeepAlive { InactivityTimeout = TimeSpan.FromSeconds(30) }.Set(socket);
        // When keep-alive is on, the option reads back as the int 1.
        Assert.Equal(1, (int)socket.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive)!);
        Assert.Equal(30, (int)socket.GetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime)!);
    }
}
