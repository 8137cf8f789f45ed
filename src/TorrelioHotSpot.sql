CREATE TABLE IF NOT EXISTS User (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT NOT NULL,
    Password TEXT NOT NULL,
    OtelKodu INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS ServerListesi (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ServerAdi TEXT NOT NULL,
    ServerIp TEXT NOT NULL,
    ServerUserName TEXT NOT NULL,
    ServerUserPass TEXT NOT NULL,
    Durum INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS HotSpotUser (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ServerId INTEGER NOT NULL,
    KullaniciAdi TEXT NOT NULL,
    Sifre TEXT NOT NULL DEFAULT '',
    SonKullanimZamani TEXT NOT NULL,
    TelefonNumarasi TEXT NOT NULL DEFAULT '',
    Profil TEXT NOT NULL DEFAULT 'default',
    Durum INTEGER NOT NULL DEFAULT 1,
    HmsdenGelen INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS Ayarlar (
    Id INTEGER PRIMARY KEY,
    AyarDeger TEXT
);

INSERT OR IGNORE INTO Ayarlar (Id, AyarDeger) VALUES
    (1, '5'),
    (2, '0'),
    (3, '0'),
    (4, 'http://127.0.0.1:8090/pro'),
    (5, 'http://127.0.0.1:8090/panel');

INSERT INTO User (UserName, Password, OtelKodu)
    SELECT 'admin', 'admin', 1001 WHERE NOT EXISTS (SELECT 1 FROM User);
