#!/usr/bin/env bash
# Local FTP server for FTPHelper: Debian's vsftpd bound to 127.0.0.1, anonymous login, serving DIR
# as the root; its files may be listed, sized and renamed.
#   stubs/ftp.sh start DIR PORT   serve DIR at ftp://127.0.0.1:PORT/
#   stubs/ftp.sh stop PORT
# FTPHelper lowercases the whole path, so the names served must be lower case.
# State (configuration, log, process id) is kept in /tmp/gallevio-ftp-PORT.
set -e
cmd=$1
if [ "$cmd" = start ]; then dir=$(cd "$2" && pwd); port=$3; else port=$2; fi
state=/tmp/gallevio-ftp-$port

stop()
{
    [ -f "$state/vsftpd.pid" ] && kill "$(cat "$state/vsftpd.pid")" 2>/dev/null || true
    rm -f "$state/vsftpd.pid"
}

case "$cmd" in
start)
    stop
    mkdir -p "$state/empty"
    cat > "$state/vsftpd.conf" <<CONF
listen=YES
listen_address=127.0.0.1
listen_port=$port
background=NO
run_as_launching_user=YES
seccomp_sandbox=NO
secure_chroot_dir=$state/empty
anonymous_enable=YES
local_enable=NO
anon_root=$dir
write_enable=YES
anon_other_write_enable=YES
vsftpd_log_file=$state/vsftpd.log
CONF
    nohup vsftpd "$state/vsftpd.conf" > "$state/vsftpd.out" 2>&1 < /dev/null &
    echo $! > "$state/vsftpd.pid"
    for i in $(seq 1 20); do
        if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then exit 0; fi
        sleep 0.5
    done
    echo "ftp server on port $port did not answer" >&2
    exit 1
    ;;
stop)
    stop
    ;;
*)
    echo "usage: $0 start DIR PORT | stop PORT" >&2
    exit 2
    ;;
esac
