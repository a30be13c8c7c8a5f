// Stand-in for Photon PUN 1.x's [PunRPC]: marks the methods PhotonView.RPC may call by name.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
