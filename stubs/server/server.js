// Stand-in for the game's Socket.IO server: accounts, profile, shop, mail, ranks and the match relay, held in memory.
'use strict';
const fs = require('fs'), path = require('path'), crypto = require('crypto'), readline = require('readline');
const http = require('http').createServer();
// socket.io 2.x runs Engine.IO 3: it ignores the client's EIO=4, sends 0{...} and 40 itself and answers ping 2 with 3.
// The client pings every 30 s, so the server waits longer than that.
const io = require('socket.io')(http, { pingTimeout: 60000, serveClient: false });

// The client's tables (tab-separated, header row); a row is an object keyed by the header names.
function table(name) {
	const lines = fs.readFileSync(path.join(__dirname, '../../Soccer/Resources/table', name + '.txt'), 'utf8').split('\n');
	const head = lines[0].split('\t').map(s => s.trim());
	return lines.slice(1).map(l => l.split('\t').map(s => s.trim())).filter(v => v[0])
		.map(v => { const o = {}; head.forEach((h, i) => o[h] = /^-?\d+$/.test(v[i]) ? +v[i] : v[i]); return o; });
}
const shop = table('shop'), levelup = table('levelup'), matchtypes = table('matchtype');
const matchtype = id => matchtypes.find(r => r.iID === id) || matchtypes[0];

const ERR = 1, NOLOGIN = 9;	// refused (taken, wrong secret, cannot pay, unknown) / not logged in
const START_COIN = 2 * Math.max(...matchtypes.map(r => r.iPrize));
const users = new Map(), nicks = new Map(), snsTokens = new Map(), waiting = [];
let nextUser = 0, nextMail = 0, nextMatch = 0;
const today = () => new Date().toDateString();
const token = n => crypto.randomBytes(n).toString('hex');
const pick = (o, keys) => { const r = {}; for (const k of keys.split(' ')) r[k] = o[k]; return r; };

function newUser(userid, skey) {
	const u = { userid, skey, coin: START_COIN, cash: 0, level: 1, exp: 0, win: 0, lose: 0, goal: 0, use_team: 30000,
		use_formation: 40000, win_money: 0, win_streak: 0, snstype: '', snsid: '', nationcode: '', avatarname: '',
		items: { 30000: 1, 40000: 1 }, mails: [], gifts: [], day: '', bonusDay: '', first: 0, conf: '',
		coupons: [{ num: token(2).toUpperCase() + '-' + token(2).toUpperCase(), until: Date.now() + 7 * 86400000 }] };
	addMail(u, 10000, 1000, 'Welcome');
	users.set(userid, u);
	return u;
}
function addMail(u, itemcode, itemcount, comment) { u.mails.push({ mailid: ++nextMail, itemcode, itemcount, comment }); }
// Coin 10000 and cash 10001 go to the purse, anything else into the inventory.
function grant(u, code, count) {
	if (code === 10000) u.coin += count;
	else if (code === 10001) u.cash += count;
	else u.items[code] = (u.items[code] || 0) + count;
}
// Exp is kept within the level: reaching the level's iExp moves up one level (while the table has a next row).
function gainExp(u, n) {
	u.exp += n;
	for (let r; (r = levelup.find(x => x.iID === u.level)) && r.iExp > 0 && u.exp >= r.iExp && levelup.some(x => x.iID === u.level + 1);) {
		u.exp -= r.iExp; u.level++;
	}
}
// League = level; the players of one league ordered by wins.
const league = lv => [...users.values()].filter(x => x.nickname && x.level === lv).sort((a, b) => b.win - a.win || a.lose - b.lose);
const rankOf = u => league(u.level).indexOf(u) + 1;
function profile(u) {
	return Object.assign({ code: 0 }, u.nickname ? { nickname: u.nickname } : {}, { rank: rankOf(u), loginfirst: u.first },
		pick(u, 'coin cash level exp win lose goal use_team use_formation win_money win_streak snstype snsid nationcode'));
}
// Half the match prize; type 2 doubles the prize per raise (CGameDef.GetMatchPrize).
const entry = (type, raise) => Math.floor(matchtype(type).iPrize * (type === 2 ? Math.pow(2, raise) : 1) / 2);

// --- matches: M = { id, type, socks: [a, b], uids, round, result, wait }; a member leaves by clearing s.match
const live = M => M.socks.filter(x => x.match === M);
const peer = s => live(s.match).find(x => x !== s);
function unqueue(s) { const i = waiting.indexOf(s); if (i >= 0) waiting.splice(i, 1); }
function leave(s) {
	unqueue(s);
	const M = s.match;
	if (!M) return;
	s.match = null;
	live(M).forEach(x => x.emit('match:end:broad', { matchid: M.id, state: M.result ? 0 : 1 }));
}
// w = winning socket, null for a draw (both refunded).
function decide(M, w, state) {
	const user = x => users.get(M.uids[M.socks.indexOf(x)]);
	M.wait = null;
	const r = M.result = { code: 0, matchid: M.id, matchtype: M.type, state, winner: '', winner_level: 0, winner_exp: 0, loser_level: 0, loser_exp: 0 };
	const t = matchtype(M.type), played = M.socks.filter(x => x.round === M.round);
	if (!w) played.forEach(x => user(x).coin += entry(M.type, x.raise));
	else {
		const W = user(w), L = user(M.socks.find(x => x !== w)), prize = 2 * entry(M.type, w.raise || 0);
		const pay = prize - Math.floor(prize / 10);	// the winner's 90 %, as WindowPlayResult pays it
		W.win++; W.win_streak++; W.win_money += pay; W.coin += pay;
		L.lose++; L.win_streak = 0;
		gainExp(W, t.iWinExp); gainExp(L, t.iLoseExp);
		Object.assign(r, { winner: W.userid, winner_level: W.level, winner_exp: W.exp, loser_level: L.level, loser_exp: L.exp });
	}
	console.log('match', M.id, 'round', M.round, 'state', state, 'winner', r.winner || '(draw)');
	live(M).forEach(x => x.emit('game:end:broad', r));
}

io.on('connection', s => {
	s.emit('user:login:ready', {});
	const me = () => s.uid && users.get(s.uid);
	const on = (ev, f) => s.on(ev, d => {
		try { f(d && typeof d === 'object' ? d : {}); } catch (e) { console.log(ev, e); }
	});
	// a request answered by <name>:res; f(data, user) returns the body; login needed unless open
	const req = (ev, f, open) => on(ev, d => {
		const u = me();
		s.emit(ev.replace(/:req$/, ':res'), u || open ? f(d, u) : { code: NOLOGIN });
	});

	// --- accounts
	req('user:regaccount:req', d => {
		if (d.userid && users.has(d.userid)) return { code: ERR };
		let id = d.userid;
		while (!id || users.has(id)) id = 'u' + String(++nextUser).padStart(6, '0');
		const u = newUser(id, String(d.passwd || token(8)));
		return { code: 0, userid: u.userid, skey: u.skey };
	}, true);
	req('user:checkregaccount:req', d => ({ code: users.has(d.userid) ? ERR : 0 }), true);
	const login = d => {
		if (!d.userid || typeof d.userid !== 'string') return { code: ERR };
		// an unknown id is made anew, so a client's saved account survives a server restart
		const pw = String(d.passwd || ''), u = users.get(d.userid) || newUser(d.userid, pw);
		if (u.skey !== pw) return { code: ERR, userid: d.userid };
		if (s.uid !== u.userid) leave(s);
		s.uid = u.userid;
		u.first = u.day !== today() ? 1 : 0;
		u.day = today();
		return { code: 0, userid: u.userid };
	};
	on('user:login:req', d => s.emit('user:login:res', login(d)));
	on('user:login_test:req', d => s.emit('user:login:res', login(d)));
	on('user:logout:req', () => { leave(s); s.uid = null; s.emit('user:logout:res', { code: 0 }); });
	req('user:checkregplayerid:req', d => ({ code: nicks.has(d.userid) ? ERR : 0 }), true);
	req('user:regplayerid:req', (d, u) => {
		const n = typeof d.nickname === 'string' ? d.nickname : '';
		if (!n || (nicks.has(n) && nicks.get(n) !== u.userid)) return { code: ERR };
		if (u.nickname) nicks.delete(u.nickname);
		nicks.set(n, u.userid);
		u.nickname = n;
		return { code: 0, nickname: n };
	});
	req('user:setplayer:req', (d, u) => profile(u));
	req('user:infoupdate:req', (d, u) => {
		for (const k of 'coin cash level exp rank win lose goal use_team use_formation win_money win_streak'.split(' '))
			if (typeof d[k] === 'number' && k !== 'rank') u[k] = d[k];
		return { code: 0 };
	});
	req('user:setconf:req', (d, u) => { u.conf = String(d.data || ''); return { code: 0 }; });
	req('user:getconf:req', (d, u) => ({ code: 0, data: u.conf }));
	req('user:setnationcode:req', (d, u) => { u.nationcode = String(d.nationcode || ''); return { code: 0, nationcode: u.nationcode }; });
	req('user:gameinfo:req', d => {
		const o = users.get(d.userid);
		if (!o) return { code: ERR, userid: String(d.userid || '') };
		return Object.assign({ code: 0, userid: o.userid, nickname: o.nickname || o.userid },
			pick(o, 'level use_team use_formation snstype snsid nationcode'));
	});
	req('user:setsns:req', (d, u) => {
		Object.assign(u, { snstype: String(d.type || ''), snsid: String(d.id || ''), avatarname: String(d.avatarname || '') });
		return { code: 0 };
	});
	req('user:getsnsids:req', d => {
		const at = token(8);
		snsTokens.set(at, { type: d.type, id: d.id });
		const list = [...users.values()].filter(x => x.snsid && x.snstype === d.type && x.snsid === d.id)
			.map(x => ({ userid: x.userid, nickname: x.nickname || x.userid, level: x.level, cash: x.cash, coin: x.coin }));
		return { code: 0, at, list };
	}, true);
	req('user:snsrecover:req', d => {
		const t = snsTokens.get(d.at), o = users.get(d.userid);
		if (!t || !o || !o.snsid || t.id !== d.snsid || o.snsid !== d.snsid || o.snstype !== d.snstype) return { code: ERR };
		return { code: 0, userid: o.userid, passwd: o.skey };
	}, true);

	// --- inventory and shop
	req('inven:listitem:req', (d, u) => ({ code: 0, items: Object.keys(u.items).map(k => ({ itemcode: +k, count: u.items[k] })) }));
	// using a team or formation the user owns makes it the one in use
	req('inven:useitem:req', (d, u) => {
		const r = shop.find(x => x.iItem_index === d.itemcode);
		if (!u.items[d.itemcode] || !r || (r.sCategory !== 'Teams' && r.sCategory !== 'Formations')) return { code: ERR, itemcode: d.itemcode };
		u[r.sCategory === 'Teams' ? 'use_team' : 'use_formation'] = d.itemcode;
		return { code: 0, itemcode: d.itemcode, count: d.count };
	});
	req('shop:buyitem:req', (d, u) => {
		const r = shop.find(x => x.iID === d.shopitemcode), purse = r && { gold: 'coin', ruby: 'cash' }[r.sPrice_type];
		if (!purse || u[purse] < r.iPrice_value) return { code: ERR, shopitemcode: d.shopitemcode };
		u[purse] -= r.iPrice_value;
		grant(u, r.iItem_index, r.iItem_count);
		if (r.sCategory === 'Teams') u.use_team = r.iItem_index;
		if (r.sCategory === 'Formations') u.use_formation = r.iItem_index;
		return { code: 0, shopitemcode: d.shopitemcode };
	});
	// the billing stand-in never produces a receipt, so no real-money purchase is verified
	req('shop:buyitem_real:req', d => ({ code: ERR, shopitemcode: d.shopitemcode }));

	// --- mail, coupons, daily bonus, friends, ranks
	req('mail:count:req', (d, u) => ({ code: 0, count: u.mails.length }));
	req('mail:list:req', (d, u) => ({ code: 0, items: u.mails.slice(0, 10) }));
	req('mail:receipt:req', (d, u) => {
		const i = u.mails.findIndex(m => m.mailid === d.mailid);
		if (i < 0) return { code: ERR, mailid: d.mailid };
		const m = u.mails.splice(i, 1)[0];
		grant(u, m.itemcode, m.itemcount);
		return { code: 0, mailid: m.mailid };
	});
	req('mail:add:req', (d, u) => { addMail(u, d.itemcode | 0, d.itemcount | 0, String(d.comment || '')); return { code: 0 }; });
	req('eventday:rewardinfo:req', (d, u) => {
		if (u.bonusDay === today()) return { code: 0, itemcode: 0, itemcount: 0, comment: '' };
		u.bonusDay = today();
		grant(u, 10000, 100);
		return { code: 0, itemcode: 10000, itemcount: 100, comment: '100 coin' };
	});
	req('coupon:list:req', (d, u) => {
		u.coupons = u.coupons.filter(c => c.until > Date.now());
		return { code: 0, items: u.coupons.slice(0, 10).map(c => ({ num: c.num, expire: String(Math.floor((c.until - Date.now()) / 1000)) })) };
	});
	req('sns:getpresentfriends:req', (d, u) => ({ code: 0, friends: u.gifts.map(snsid => ({ snsid })) }));
	req('sns:presentfriend:req', (d, u) => {
		const f = String(d.friendsnsid || '');
		if (!f || u.gifts.includes(f)) return { code: ERR };
		u.gifts.push(f);
		for (const x of users.values()) if (x.snsid === f) addMail(x, 10000, 100, 'Gift from ' + (u.nickname || u.userid));
		return { code: 0 };
	});
	req('league:info:req', (d, u) => {
		const top = league(u.level);
		return { code: 0, league: u.level, rank: rankOf(u), score: u.win,
			rankrewardtime: Math.floor((new Date().setHours(24, 0, 0, 0) - Date.now()) / 1000),
			top: top.slice(0, 100).map((x, i) => ({ rank: i + 1, score: x.win, id: x.userid, nickname: x.nickname })) };
	});
	req('rank:nation:req', () => {
		const n = {};
		for (const x of users.values()) if (x.win + x.lose > 0) {
			const e = n[x.nationcode || 'A1'] || (n[x.nationcode || 'A1'] = { nationcode: x.nationcode || 'A1', win: 0, lose: 0 });
			e.win += x.win; e.lose += x.lose;
		}
		return { code: 0, ranks: Object.values(n).sort((a, b) => b.win / (b.win + b.lose) - a.win / (a.win + a.lose)) };
	});

	// --- matches
	on('match:join:req', d => {
		if (!me()) return s.emit('match:join:res', { code: NOLOGIN });
		if (s.match) return s.emit('match:join:res', { code: 2, matchid: s.match.id });
		unqueue(s);
		s.emit('match:join:res', { code: 0, matchtype: d.matchtype });
		const o = waiting.find(w => w.wantType === d.matchtype && w.uid !== s.uid);
		if (!o) { s.wantType = d.matchtype; waiting.push(s); return; }
		unqueue(o);
		const M = { id: 'm' + ++nextMatch, type: d.matchtype, socks: [o, s], uids: [o.uid, s.uid], round: 0, result: null, wait: null };
		for (const x of M.socks) Object.assign(x, { match: M, ready: false, started: false, round: 0, raise: 0, held: [], goals: 0, puid: -1 });
		console.log('match', M.id, 'type', M.type, o.uid, s.uid);
		M.socks.forEach(x => x.emit('match:ready:broad', { matchid: M.id, userids: [o.uid, s.uid] }));
	});
	on('match:ready:req', () => {
		const M = s.match;
		if (!M || s.ready) return;
		s.ready = true;
		if (live(M).length === 2 && M.socks.every(x => x.ready)) M.socks.forEach(x => x.emit('match:start:broad', { matchid: M.id }));
	});
	on('match:end:req', () => leave(s));
	on('match:leave:req', () => { leave(s); s.emit('match:leave:res', { code: 0 }); });
	on('game:start:req', d => {
		const M = s.match;
		if (!M) return s.emit('game:start:broad', { code: ERR, matchid: String(d.matchid || '') });
		if (!M.round || M.result) {	// the first start after a result opens the next round
			M.round++; M.result = null; M.wait = null;
			M.socks.forEach(x => x.goals = 0);
		}
		if (s.round === M.round) return;	// one game:start:broad per member per round
		s.round = M.round;
		s.raise = d.matchraise | 0;
		users.get(s.uid).coin -= entry(M.type, s.raise);
		s.emit('game:start:broad', { code: M.round > 1 ? 2 : 0, matchid: M.id, matchtype: M.type });
		s.started = true;
		s.held.forEach(p => s.emit('match:data:broad', p));
		s.held = [];
	});
	on('match:data:req', d => {
		const M = s.match;
		if (!M || typeof d.data !== 'string') return;
		const f = d.data.split('@');
		if (f.length >= 11 && /^\d+$/.test(f[0])) {
			s.puid = +f[0];
			// act 10 (Result) carries the winner's puid; it settles a round whose goal reports were even
			if (f[1] === '10' && M.wait === s) decide(M, M.socks.find(x => x.puid === +f[2]) || null, 0);
		}
		const o = peer(s), p = { matchid: M.id, data: d.data };
		if (o) o.started ? o.emit('match:data:broad', p) : o.held.push(p);
	});
	on('game:update:req', () => {
		const u = me(), M = s.match;
		if (u && M && !M.result) { s.goals++; u.goal++; }
		s.emit('game:update:res', { code: 0 });
	});
	// state 1: the sender forfeits; 2: the peer stopped answering, the sender wins; 0: more reported goals win
	on('game:end:req', d => {
		const M = s.match;
		if (!M || !M.round) return;
		if (M.result) return s.emit('game:end:broad', M.result);
		if (M.wait) return;
		const o = M.socks.find(x => x !== s);
		if (d.state === 1) decide(M, o, 1);
		else if (d.state === 2) decide(M, s, 2);
		else if (s.goals !== o.goals) decide(M, s.goals > o.goals ? s : o, 0);
		else M.wait = s;
	});
	s.on('disconnect', () => leave(s));
});

// operator notices: each stdin line "<seconds> <text>" goes to every client
readline.createInterface({ input: process.stdin }).on('line', l => {
	const m = /^\s*(\d+)\s+(.+)$/.exec(l);
	if (!m) return console.log('notice: <seconds> <text>');
	io.emit('system:notice:broad', { msg: m[2].replace(/#/g, ' '), time: m[1] });
});

const PORT = +process.env.PORT || 5000;
http.listen(PORT, '127.0.0.1', () => console.log('game server stand-in on 127.0.0.1:' + PORT));
