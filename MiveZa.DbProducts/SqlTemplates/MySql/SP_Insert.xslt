<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE `<xsl:value-of select="Name"/>_Insert`(<xsl:for-each select="Columns/Column[AutoIncrement='false']">IN p_<xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:value-of select="ColumnType"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)
BEGIN
    INSERT INTO `<xsl:value-of select="Name"/>` (<xsl:for-each select="Columns/Column[AutoIncrement='false']">`<xsl:value-of select="Name"/>`<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>)
    VALUES (<xsl:for-each select="Columns/Column[AutoIncrement='false']">p_<xsl:value-of select="Name"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>);
END
</xsl:template>
</xsl:stylesheet>
