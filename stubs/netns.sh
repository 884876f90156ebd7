#!/bin/bash
# Runs a command in a network namespace of its own (the tool's: 10.77.0.1, lo up, this host's name resolving to
# 10.77.0.1) joined by a veth pair to a second one (the device stand-in's: 10.77.0.2, named in $GALVA_DEV_NS).
# The tool's search broadcasts to 255.255.255.255: it never leaves the pair. Both are removed when the command ends.
T=galva-tool-$$ D=galva-dev-$$
trap 'ip netns del $T 2>/dev/null; ip netns del $D 2>/dev/null; rm -rf /etc/netns/$T' EXIT
trap 'exit 1' INT TERM
ip netns add $T && ip netns add $D && ip -n $T link add veth0 type veth peer name veth0 netns $D || exit 1
ip -n $T addr add 10.77.0.1/24 dev veth0 && ip -n $D addr add 10.77.0.2/24 dev veth0 || exit 1
for n in $T $D; do ip -n $n link set lo up && ip -n $n link set veth0 up || exit 1; done
mkdir -p /etc/netns/$T && printf '127.0.0.1 localhost\n10.77.0.1 %s\n' "$(hostname)" > /etc/netns/$T/hosts
export GALVA_DEV_NS=$D GALVA_TOOL_IP=10.77.0.1 GALVA_DEV_IP=10.77.0.2
ip netns exec $T "$@"
