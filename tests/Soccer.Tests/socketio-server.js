// A socket.io 2.5.1 server for SocketIOTests: reports the handshake's cookies, sends set-env, answers an ack request twice,
// and answers no ping of a client that connects with nopong in its query.
'use strict';
const http = require('http').createServer();
const io = require('../../stubs/server/node_modules/socket.io')(http, { serveClient: false });
io.on('connection', s => {
	const send = s.conn.sendPacket.bind(s.conn);
	if (s.handshake.query.nopong) s.conn.sendPacket = (type, ...rest) => type === 'pong' || send(type, ...rest);
	s.emit('cookie', { cookie: s.handshake.headers.cookie || '' });
	s.emit('set-env', { env: [{ name: 'region', value: 'eu' }, { name: 'no-value' }] });
	// '21["ev"]' (event, id 1) asks for ack 1: the ACK frame of that id goes out twice, the client must run its callback once.
	s.conn.on('packet', p => {
		const m = /^2(\d+)\[/.exec(p.data);
		if (m) [1, 2].forEach(n => s.conn.send('3' + m[1] + '[{"n":' + n + '}]'));
	});
});
http.listen(+process.env.PORT, '127.0.0.1', () => console.log('socket.io test server on 127.0.0.1:' + process.env.PORT));
