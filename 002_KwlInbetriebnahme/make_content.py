#!/usr/bin/env python3
"""Writes UserInterface.content next to this script, in the format Model.ReadFromFile reads:
AES-256-CBC (key and IV taken from src/Model/Model.cs) over a zip whose entries each hold one
XmlSerializer `Model`, written as UTF-8 with a byte-order mark. Needs the openssl command.

The zip holds one entry per home area; the time zone entry comes last on its own. It lists the
system zones that have a Windows time zone id, so it is empty outside Windows.
"""
import io
import os
import re
import subprocess
import zipfile
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))


def dependencies(*idents):
    items = "".join("<ParameterVisibilityDependency><Identifier>%s</Identifier>"
                    "</ParameterVisibilityDependency>" % i for i in idents)
    return "".join("<%s>%s</%s>" % (n, items if n == "VisibilityDependency" else "", n)
                   for n in ("VisibilityDependency", "EnabledDependency", "EnabledStyleDependency"))


def states(pairs, tag="ParameterValueState", extra=""):
    return "".join("<%s><Key>%s</Key><Value>%s</Value>%s</%s>" % (tag, k, escape(v), extra, tag)
                   for k, v in pairs)


def entry(typ, name, para=0, group=0, base=0, sub=0, show=(), **fields):
    body = "".join("<%s>%s</%s>" % (k, v, k) for k, v in fields.items())
    return ('<ParameterBase xsi:type="%s">%s<Name>%s</Name><ParaId>%d</ParaId><SubId>%d</SubId>'
            '<GroupId>%d</GroupId><BaseGroupId>%d</BaseGroupId>%s</ParameterBase>\n'
            % (typ, dependencies(*show), escape(name), para, sub, group, base, body))


def model(entries):
    return ('<?xml version="1.0" encoding="utf-8"?>\n<Model xmlns:xsi="http://www.w3.org/2001/'
            'XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">\n'
            '<CompleteParameterList>\n%s</CompleteParameterList>\n</Model>\n' % "".join(entries))


WOCHE = ["Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag"]
TAGE = states(enumerate(WOCHE), "ParameterValueStateSelection", "<Selected>false</Selected>")
AUS_EIN = states([(0, "Aus"), (1, "Ein")])
NEIN_JA = states([(0, "Nein"), (1, "Ja")])
STUFEN = states(enumerate(["Aus", "Feuchteschutz", "Reduziert", "Nenn", "Intensiv", "Stoßlüftung"]))
RAEUME = states([(0, "Sensor 1"), (4, "Bad"), (7, "Küche"), (9, "Wohnzimmer")])
FEHLER = "".join("<ErrorDefinition><ErrorId>%d</ErrorId><ErrorSubId>%d</ErrorSubId><ErrorText>%s"
                 "</ErrorText><IsConfirmable>%s</IsConfirmable></ErrorDefinition>" % f
                 for f in [(0, 0, "Kein Fehler", "false"), (12, 1, "Frostschutz Wärmetauscher", "true"),
                           (3, 2, "Fühler Außenluft defekt", "false")])


def schedules(kind, group, first, second):
    """Edit, zone edit, show, zone show and copy of one schedule format (parameter 549)."""
    copy_days = states([(i, (first if i < 7 else second) + " " + WOCHE[i % 7]) for i in range(14)],
                       "ParameterValueStateSelection", "<Selected>false</Selected>")
    out = []
    for typ, name, ident in [("Edit", first, first), ("ZoneEdit", second + " mit Zonen", second),
                             ("Show", first + " anzeigen", first),
                             ("ZoneShow", second + " mit Zonen anzeigen", second)]:
        out.append(entry("ParameterSchedule%s%s" % (kind, typ), name, 549, group,
                         Identifier=ident, ParameterStatesSelection=TAGE))
    out.append(entry("ParameterSchedule%sCopy" % kind, "Tag kopieren", 549, group, Identifier=first,
                     ParameterStatesSelection=TAGE, ParameterTargetSelection=copy_days))
    return out


def group(name, group_id, base, *show):
    return entry("ParameterGroup", name, group=group_id, base=base, show=show)


HOME = [
    entry("ParameterVirtualMultiStateBetriebsart", "Betriebsart", 522, base=1, Identifier="HomeBetriebsart",
          ParameterStates=states([(0, "Aus"), (1, "Manuell"), (2, "Zeitprogramm"), (4, "Luftausgleich"),
                                  (5, "Eco-Betrieb")]),
          ActualMessage="Der Eco-Betrieb senkt den Luftwechsel. Fortfahren?"),
    entry("ParameterVirtualMultiState", "Lüftungsstufe", 225, base=1, Identifier="HomeLuftstufe",
          ParameterStates=STUFEN),
    entry("ParameterVirtualMultiState", "Jahreszeit", 523, base=1, Identifier="HomeJahreszeit",
          ParameterStates=states([(0, "Winter"), (1, "Sommer")])),
    entry("ParameterVirtualFloat", "Raumtemperatur", 550, base=1, Identifier="HomeTemperatur",
          Format="{0:0.0} °C", MinValue=18, MaxValue=26, Increment=0.5),
    entry("ParameterVirtualMultiState", "Gerätefilter", 243, base=1, Identifier="Geraetefilter",
          ParameterStates=states([(0, "Filter gewechselt"), (1, "Verschmutzt")])),
    entry("ParameterHomeRightGroup", "Istwerte", group=3, base=2),
    entry("ParameterHomeRightGroup", "Einstellungen", group=4, base=2),
    entry("ParameterHomeRightGroup", "Service", group=5, base=2),
    entry("ParameterHomeRightGroup", "Anleitungen", group=10000, base=2),
]

ISTWERTE = [
    group("Temperaturen", 31, 3),
    entry("ReadOnlyParameterFloat", "Außenluft", 200, 31, Format="{0:0.0} °C"),
    entry("ReadOnlyParameterFloat", "Zuluft", 201, 31, Format="{0:0.0} °C"),
    entry("ReadOnlyParameterFloat", "Raumtemperatur", 552, 31, Format="{0:0.0} °C"),
    group("Gerät", 32, 3),
    entry("ReadOnlyParameterString", "Seriennummer", 94, 32),
    entry("ReadOnlyParameterDatumUhrzeit", "Datum und Uhrzeit", 92, 32),
    entry("ReadOnlyParameterMultiState", "Lüftungsstufe", 226, 32, ParameterStates=STUFEN),
    entry("ReadOnlyParameterHinweis", "Hinweis 1", 521, 32, Identifier="Hinweis1",
          ParameterStates=states([(0, "Kein Hinweis"), (3, "Lüftung ist aus"), (6, "Sommerbetrieb, Bypass offen")])),
    entry("ReadOnlyParameterHinweis", "Hinweis 2", 521, 32, Identifier="Hinweis2",
          ParameterStates=states([(0, "Kein Hinweis"), (3, "Lüftung ist aus"), (6, "Sommerbetrieb, Bypass offen")])),
    group("Fehler", 33, 3),
] + [entry("ReadOnlyParameterError", "Fehler %d" % (n + 1), 301, 33, sub=n, RawValue="0|0|0",
           ErrorList=FEHLER, ErrorStackParaId=301, ErrorStackSubId=302, ErrorStackDT=303,
           ErrorStackPending=304, UnknownErrorString="Unbekannter Fehler") for n in range(3)] + [
    entry("ParameterSingleError", "Fehler quittieren", 300, 33, show=["IstFehlerAktiv"], RawValue="0|0| | ",
          ErrorList=FEHLER, ErrorParaId=300, ErrorSubId=305, UnknownErrorString="Unbekannter Fehler"),
    group("EnOcean-Geräte", 34, 3),
    entry("ReadOnlyParameterEnOceanDeviceStatus", "Gerät 1", 987, 34, show=["EnOceanDev1"],
          Identifier="ActEnOceanDev1", FallbackValue="Gerät 1", SensorTypesListed=RAEUME),
]

EINSTELLUNGEN = [
    group("Lüftung", 41, 4),
    entry("ParameterFloat", "Nennvolumenstrom", 400, 41, Format="{0:0} m³/h", MinValue=60, MaxValue=300,
          Increment=5),
    entry("ParameterFloatWithMinMaxDependency", "Reduzierter Volumenstrom", 401, 41, Format="{0:0} m³/h",
          Increment=5, MinValueSourceParaId=402, MaxValueSourceParaId=400),
    entry("ParameterBinary", "Frostschutz", 410, 41, OnState="Ein", OffState="Aus"),
    entry("ParameterMultiState", "Zeitprogramm", 830, 41,
          ParameterStates=states([(1, "4 Abschnitte je Tag"), (2, "6 Abschnitte je Tag")])),
    group("Zeitprogramm", 42, 4, "ZeitprogrammAlt"),
] + schedules("Old", 42, "Winter", "Sommer") + [
    group("Zeitprogramm", 43, 4, "ZeitprogrammNeu"),
] + schedules("New", 43, "Regelzeitprogramm", "Zonenzeitprogramm") + [
    group("Datum und Uhrzeit", 44, 4),
    entry("ParameterTime", "Uhrzeit", 92, 44),
    entry("ParameterDate", "Datum", 92, 44),
    entry("ParameterFerienDatum", "Urlaub ab", 560, 44),
    group("Netzwerk", 45, 4),
    entry("ParameterIpAdr", "IP-Adresse", 800, 45),
    entry("ParameterString", "Gerätename", 801, 45),
    group("EnOcean", 46, 4, "EnOcean"),
    entry("ParameterEnOceanAnlernmodus", "Anlernmodus", 981, 46, ParameterStates=states([(0, "Aus"), (1, "Ein"), (2, "Ein")]),
          SensorTypesListed=RAEUME),
    entry("ParameterEnOceanDeviceEdit", "Gerät 1", 987, 46, show=["EnOceanDev1"], Identifier="EditEnOceanDev1",
          FallbackValue="Gerät 1", SensorTypesListed=RAEUME),
    entry("ParameterVirtualMultiState", "Alle Geräte löschen", 987, 46, Identifier="EnOceanDeleteAll",
          ParameterStates=NEIN_JA),
]

SERVICE = [
    group("Wartung", 51, 5),
    entry("ParameterCodeInput", "Zugangscode", 0, 51),
    # the switch test has its own group: a message on entering and leaving; leaving switches the output off (512 = 0)
    entry("ParameterGroupWithMsgAndAction", "Schalttest", group=52, base=5,
          MessageOnEnter="Im Schalttest werden die Ausgänge des Geräts direkt geschaltet.",
          MessageOnLeave="Beim Verlassen wird der getestete Ausgang wieder ausgeschaltet.",
          ActionOnEnter="", ActionOnLeave="<ParaId>512</ParaId><SubId>0</SubId><Value>0</Value>"),
    entry("ParameterSchalttest", "Schalttest Bypass", 512, 52, Identifier="Bypass", ParameterStates=AUS_EIN,
          ParameterDependency="<ParameterDependencyElement><Identifier>Bypass</Identifier>"
                              "</ParameterDependencyElement>"),
    entry("ParameterDataset", "Datensatz speichern", 96, 51, Identifier="ReadDataset", ParameterStates=NEIN_JA),
    entry("ParameterDataset", "Datensatz laden", 96, 51, Identifier="WriteDataset", ParameterStates=NEIN_JA),
    entry("ParameterVirtualMultiStateWithConfirmation", "Werkseinstellungen", 4, 51, show=["ServiceMode"],
          Identifier="Werkseinstellung",
          ParameterStates=states([(0, "Nein"), (12345, "Ja")]),
          ConfirmMessage="Alle Einstellungen werden auf die Werkseinstellungen zurückgesetzt."),
    entry("ParameterInbetriebnahmeAbschluss", "Inbetriebnahme / Wartung abschließen", 0, 51,
          ParameterStates=""),
]

ZEITZONE = [entry("ParameterTimeZoneSelection", "Zeitzone", 5100, 44)]


def main():
    source = open(os.path.join(HERE, "src", "Model", "Model.cs"), encoding="utf-8").read()
    key, iv = (re.search(r'aesProvider\.%s = Encoding\.ASCII\.GetBytes\("([^"]*)"\)' % n, source).group(1)
               for n in ("Key", "IV"))
    packed = io.BytesIO()
    with zipfile.ZipFile(packed, "w", zipfile.ZIP_DEFLATED) as z:
        for name, entries in [("Home", HOME), ("Istwerte", ISTWERTE), ("Einstellungen", EINSTELLUNGEN),
                              ("Service", SERVICE), ("Zeitzone", ZEITZONE)]:
            info = zipfile.ZipInfo(name + ".xml", (2024, 1, 1, 0, 0, 0))
            z.writestr(info, model(entries).encode("utf-8-sig"), zipfile.ZIP_DEFLATED)
    encrypted = subprocess.run(["openssl", "enc", "-aes-256-cbc", "-K", key.encode("ascii").hex(),
                                "-iv", iv.encode("ascii").hex()],
                               input=packed.getvalue(), stdout=subprocess.PIPE, check=True).stdout
    with open(os.path.join(HERE, "UserInterface.content"), "wb") as f:
        f.write(encrypted)


if __name__ == "__main__":
    main()
