#!/usr/bin/env bash
# Stand-in for the downloader's SFTP host: Debian's OpenSSH sshd (the real server, started directly,
# no systemd) on 127.0.0.1, port 2222, one local user who sees only the SFTP folder tree below
# /srv/quabetro-sftp (its /usr/quabetro<DMPID>/Content/... holds the ordered films).
# Run as root; safe to run again. User and password are those of Quabetro.Downloader.exe.config.
set -euo pipefail
ROOT=/srv/quabetro-sftp
id quabetro >/dev/null 2>&1 || useradd -M -d / -s /usr/sbin/nologin quabetro
echo 'quabetro:Sftp-Local-1' | chpasswd
mkdir -p "$ROOT/usr" /run/sshd /etc/ssh/quabetro
[ -f /etc/ssh/quabetro/host_ed25519 ] || ssh-keygen -q -t ed25519 -N '' -f /etc/ssh/quabetro/host_ed25519
cat > /etc/ssh/quabetro/sshd_config <<CFG
ListenAddress 127.0.0.1
Port 2222
HostKey /etc/ssh/quabetro/host_ed25519
PidFile /run/sshd-quabetro.pid
UsePAM no
PasswordAuthentication yes
AllowUsers quabetro
ChrootDirectory $ROOT
ForceCommand internal-sftp
Subsystem sftp internal-sftp
CFG
[ -f /run/sshd-quabetro.pid ] && kill "$(cat /run/sshd-quabetro.pid)" 2>/dev/null && sleep 1 || true
/usr/sbin/sshd -f /etc/ssh/quabetro/sshd_config
